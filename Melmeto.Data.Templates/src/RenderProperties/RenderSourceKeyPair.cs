/*
 * Holds a source name, a key and an optional ActiveDirectorySyntax as settable properties. The
 * two-argument constructor leaves the syntax null, and the parameterless one leaves all three
 * unset. Equality is by reference, since Equals is not overridden.
 */
using System.DirectoryServices.ActiveDirectory;

namespace Melmeto.Data.Templates.RenderProperties
{
    public class RenderSourceKeyPair
    {
        public RenderSourceKeyPair()
        {
        }

        public RenderSourceKeyPair(string source, string key)
        {
            Source = source;
            Key = key;
            ADSyntax = null;
        }

        public RenderSourceKeyPair(string source, string key, ActiveDirectorySyntax? syntax)
        {
            Source = source;
            Key = key;
            ADSyntax = syntax;
        }

        public string Source { get; set; }

        public string Key { get; set; }

        public ActiveDirectorySyntax? ADSyntax { get; set; }
    }
}
