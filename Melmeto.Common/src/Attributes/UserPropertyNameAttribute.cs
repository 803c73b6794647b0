/*
 * Tags a property with a source string, a property key and an optional directory syntax, all fixed
 * at construction and exposed read-only.
 */
using System;
using System.DirectoryServices.ActiveDirectory;

namespace Melmeto.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class UserPropertyNameAttribute : Attribute
    {
        private readonly string _propertyKey;
        private readonly string _propertySource;
        /// <summary>
        /// Nullable, so the two-argument constructor can leave the syntax unspecified, distinct
        /// from every ActiveDirectorySyntax value.
        /// </summary>
        private readonly ActiveDirectorySyntax? _syntax;

        public UserPropertyNameAttribute(string source, string propertyName)
        {
            _propertyKey = propertyName;
            _propertySource = source;
            _syntax = null;
        }

        public UserPropertyNameAttribute(string source, string propertyName, ActiveDirectorySyntax syntax)
        {
            _propertyKey = propertyName;
            _propertySource = source;
            _syntax = syntax;
        }

        public string Key { get { return _propertyKey; } }
        public string Source { get { return _propertySource; } }
        public ActiveDirectorySyntax? Syntax { get { return _syntax; } }
    }
}
