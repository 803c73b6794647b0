using System;
using System.Collections.Generic;
using System.Reflection;
using Melmeto.Common.Imaging;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Data.Templates.Renderer
{
    /// <summary>
    /// Disposable, so the owner must dispose it once rendering finishes.
    /// </summary>
    public interface IRenderProperties : IDisposable
    {
        CategorizerBase<string, MailUser> Categorizer { get; set; }

        /// <summary>
        /// A helper object with functions for extracting sections from a DOM.
        /// </summary>
        DOMSplitter DomSplitter { get; set; }

        ///<summary>
        /// Unique ID of envelope.
        ///</summary>
        Guid UniqueIdentifier { get; set; }

        /// <summary>
        /// Chooses the sender rather than the from address as the source of sender values.
        /// </summary>
        bool UseSenderAsFrom { get; set; }

        /// <summary>
        /// The recipient whose values are rendered.
        /// </summary>
        MailUser Recipient { get; set; }

        /// <summary>
        /// If true the processor should use the original body if it is available rather than the converted body. (This will
        /// usually be compatible as the original body will have been converted to HTML, the purpose of this is to preserve
        /// the signers original text to mimic not using Melmeto. A good example is white space in whitespace sensitive
        /// scripting languages.
        /// </summary>
        bool UseOriginalBody { get; set; }
        
        /// <summary>
        /// Only the listed properties need to be filled for this envelope.
        /// </summary>
        void UpdateProperties(IEnvelope envelope, IEnumerable<PropertyInfo> usedProperties);

        void SetValue(PropertyInfo propInfo, object value);
        string GetString(PropertyInfo propInfo);
        MarkupImage GetImage(PropertyInfo propInfo);
        /// <summary>
        /// The typed getters return null when there is no value to give.
        /// </summary>
        DateTime? GetDateTime(PropertyInfo propInfo);
        bool? GetBoolean(PropertyInfo propInfo);
        int? GetInteger(PropertyInfo propInfo);
        IFormatWriter GetFormatWriter(PropertyInfo propInfo);

        /// <summary>
        /// Both lists narrow which insertable fields are returned.
        /// </summary>
        List<IInsertableObject> GetFields(List<Type> specifiedTypes, List<string> specifiedSources);
    }
}
