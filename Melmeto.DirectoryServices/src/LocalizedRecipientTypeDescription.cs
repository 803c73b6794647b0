/*
 * A recipient type description whose text comes from localized resources, looked up by owning type
 * and resource name. The base class receives the value resolved at construction, while Text
 * performs the lookup again on every read.
 */
using System;
using Melmeto.Common;

namespace Melmeto.DirectoryServices
{
    internal class LocalizedRecipientTypeDescription : RecipientTypeDescription
    {
        #region Constructs and destructor

        public LocalizedRecipientTypeDescription(Type baseType, string resourceName)
            : base(LocalizeResource.GetLocalizedValue(baseType, resourceName))
        {
            this._baseType = baseType;
            this._resourceName = resourceName;
        }

        #endregion

        #region Accessors and mutators (properties)

        public string Text
        {
            get
            {
                return LocalizeResource.GetLocalizedValue(this._baseType, this._resourceName);
            }
        }

        #endregion

        #region Private members (fields)

        /// <summary>
        /// Kept so Text can repeat the lookup rather than reuse the value passed to the base class.
        /// </summary>
        private Type _baseType;
        private string _resourceName;

        #endregion
    }
}
