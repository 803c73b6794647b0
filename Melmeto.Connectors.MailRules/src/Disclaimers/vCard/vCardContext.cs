using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using Microsoft.Exchange.Data.Transport;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    /// <summary>
    /// vCard-specific context implementation.
    /// </summary>
    public sealed class vCardContext : IvCardContext
    {
        #region Fields

        /// <summary>
        /// Built once from the property descriptors of MailRulesImprint and shared by every
        /// context. Keys are display names compared case-insensitively under the current culture,
        /// so a field written as "{company}" also finds "Company".
        /// </summary>
        private static IDictionary<string, PropertyDescriptor> s_ImprintProperties;
        /// <summary>
        /// Holds the resolved text for each raw template string for the life of this context.
        /// Imprint is fixed at construction, so a cached result stays valid. Keys are
        /// case-sensitive.
        /// </summary>
        private readonly IDictionary<string, string> m_ValueCache = new Dictionary<string, string>(128,
                                                                                                   StringComparer.InvariantCulture);

        #endregion

        #region Constructors

        public vCardContext(vCardWriter writer, MailRulesImprint imprint)
        {
            Writer = writer;
            Imprint = imprint;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Copies this context's sender and message state onto the imprint the template engine
        /// creates, so placeholders resolve against the same message.
        /// </summary>
        private void InitializeImprint(MailRulesImprint imprint)
        {
            imprint.Categorizer = Imprint.Categorizer;
            imprint.Operation = Imprint.Operation;
            imprint.Envelope = Imprint.Envelope;
            imprint.DOMSplitter = Imprint.DOMSplitter;
            imprint.UseSenderAsFrom = Imprint.UseSenderAsFrom;
        }

        private static IDictionary<string, PropertyDescriptor> CreateImprintProperties()
        {
            return TypeDescriptor.GetProperties(typeof(MailRulesImprint)).Cast<PropertyDescriptor>().ToDictionary(descriptor => descriptor.DisplayName, StringComparer.CurrentCultureIgnoreCase);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the resolved value (with the free-text replacement). This method also requires for the <see cref="IvCardContext.Imprint"/> property to be assigned.
        /// </summary>
        /// <param name="value">The value to resolve</param>
        /// <returns>The resolved value, or an empty string if the value is null or empty</returns>
        public string ResolveValue(string value)
        {
            string resolvedValue;

            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // Each distinct template string is resolved once per context. Later calls return the
            // cached text.
            if (!m_ValueCache.TryGetValue(value, out resolvedValue))
            {
                resolvedValue = TemplateHelper<MailRulesTemplate>.ReplaceCurlies(value, PartType.Html, imprint => InitializeImprint((MailRulesImprint)imprint));
                m_ValueCache.Add(value, resolvedValue);
            }

            return resolvedValue;
        }

        /// <summary>
        /// Returns the raw value (without the free-text replacement). The raw value can be only the value, linked to a property of <see cref="IvCardContext.Imprint"/> object.
        /// </summary>
        /// <param name="value">The value to resolve</param>
        /// <returns>The raw value</returns>
        /// <exception cref="InvalidOperationException">The value holds more than one curly field.</exception>
        /// <typeparam name="T">The type of value</typeparam>
        public T GetRawValue<T>(string value)
        {
            T rawValue;
            string field;
            PropertyDescriptor property;

            if (string.IsNullOrEmpty(value))
                return default(T);

            // SingleOrDefault throws InvalidOperationException when the value holds more than one
            // curly field. No field gives null, and then default(T).
            field = TemplateHelper<MailRulesTemplate>.GetCurlyFields(value).SingleOrDefault();

            // Fields that are not a property of MailRulesImprint also give default(T) rather than
            // an error.
            if (string.IsNullOrEmpty(field) || !ImprintProperties.TryGetValue(field, out property))
            {
                rawValue = default(T);
            }
            else
            {
                // This is an unboxing cast. A value of another type throws InvalidCastException,
                // and null with a value-type T throws as well.
                rawValue = (T)property.GetValue(Imprint);
            }

            return rawValue;
        }

        #endregion

        #region Properties

        private static IDictionary<string, PropertyDescriptor> ImprintProperties
        {
            // The dictionary is built on first use, not when the type loads.
            get { return s_ImprintProperties ?? (s_ImprintProperties = CreateImprintProperties()); }
        }

        /// <summary>
        /// Gets current imprint. Depending on the operations (render, change values etc...) should be assigned with the corresponding imprint.
        /// </summary>
        /// <value>The imprint.</value>
        public MailRulesImprint Imprint { get; private set; }

        /// <summary>
        /// Gets current low-level writer.
        /// </summary>
        /// <value>The writer.</value>
        public vCardWriter Writer { get; private set; }

        #endregion
    }
}
