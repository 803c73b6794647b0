using System;
using System.ComponentModel;

namespace Melmeto.Common
{
    /// <summary>
    /// A description kept in a part's string resources under a key; each part's subclass looks
    /// the key up in its own resources. A key not found there is shown as it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public abstract class ResourceDescriptionAttribute : DescriptionAttribute
    {
        private readonly string m_ResourceKey;

        protected ResourceDescriptionAttribute(string resourceKey)
        {
            m_ResourceKey = resourceKey;
        }

        public string ResourceKey
        {
            get { return m_ResourceKey; }
        }

        public override string Description
        {
            get { return GetResourceDescription(m_ResourceKey) ?? m_ResourceKey; }
        }

        protected abstract string GetResourceDescription(string resourceKey);
    }
}
