/*
 * Pairs a preference built from a declaration with a local directory user entry; the parameterless
 * constructor leaves User null until it is set.
 */
using System.Xml.Serialization;
using Melmeto.DirectoryServices;

namespace Melmeto.PolicyProcessingEngine
{
    public class UserPreference : Preference
    {
        public UserPreference()
        { }

        public UserPreference(PreferenceDeclaration declaration, LocalDirectoryEntry user)
            : base(declaration)
        {
            User = user;
        }

        public LocalDirectoryEntry User { get; set; }
    }
}
