/*
 * Property store for the "Sequencers" source. It turns a property key into a generated number from
 * the Sequencers helpers: a per-user sequence, a random number, a fixed number, a server sequence
 * or a per-template sequence. GetValue never reads the int properties; they carry the attributes
 * that describe each field and dispatches on the key instead. The user sequence needs Envelope set
 * beforehand, because the user is identified by the hash code of a directory entry taken from the
 * sender or the message's From address.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Data.Templates.Renderer
{
    [PropertyStoreSource("Sequencers")]
	internal class SequencersPropertyStore : IPropertyStore
	{
		[LocalizedCategory(typeof(SequencersPropertyStore), "Imprint_UserSequential_Category")]
		[CategorySort("001")]
        [LocalizedDisplayName(typeof(SequencersPropertyStore), "Imprint_UserSequential_DisplayName")]
        [LocalizedDescription(typeof(SequencersPropertyStore), "Imprint_UserSequential_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Sequencers", "UserSequential")]
		[SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.OutlookAddin)]
		public int UserSequential { get; set; }

		[LocalizedCategory(typeof(SequencersPropertyStore), "Imprint_Random_Category")]
		[CategorySort("001")]
        [LocalizedDisplayName(typeof(SequencersPropertyStore), "Imprint_Random_DisplayName")]
        [LocalizedDescription(typeof(SequencersPropertyStore), "Imprint_Random_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Sequencers", "Random")]
        [SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.MailRules | SupportedProductFlags.OutlookAddin)]
		public int Random { get; set; }

		/// <summary>
		/// Browsable(false) hides Fixed from property browsers, unlike the other four fields.
		/// </summary>
		[LocalizedCategory(typeof(SequencersPropertyStore), "Imprint_Fixed_Category")]
		[CategorySort("001")]
        [LocalizedDisplayName(typeof(SequencersPropertyStore), "Imprint_Fixed_DisplayName")]
        [Browsable(false)]
        [LocalizedDescription(typeof(SequencersPropertyStore), "Imprint_Fixed_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Sequencers", "Fixed")]
        [SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.MailRules | SupportedProductFlags.OutlookAddin)]
		public int Fixed { get; set; }

		/// <summary>
		/// The property is named Sequential, but its key is "ServerSequential", and that key is
		/// what GetSequencerProperty matches.
		/// </summary>
		[LocalizedCategory(typeof(SequencersPropertyStore), "Imprint_Sequential_Category")]
		[CategorySort("001")]
        [LocalizedDisplayName(typeof(SequencersPropertyStore), "Imprint_Sequential_DisplayName")]
        [LocalizedDescription(typeof(SequencersPropertyStore), "Imprint_Sequential_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Sequencers", "ServerSequential")]
        [SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.MailRules | SupportedProductFlags.OutlookAddin)]
		public int Sequential { get; set; }

		[LocalizedCategory(typeof (SequencersPropertyStore), "Imprint_TemplateSequential_Category")]
		[CategorySort("001")]
        [LocalizedDisplayName(typeof(SequencersPropertyStore), "Imprint_TemplateSequential_DisplayName")]
        [LocalizedDescription(typeof(SequencersPropertyStore), "Imprint_TemplateSequential_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Sequencers", "TemplateSequential")]
        [SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.MailRules | SupportedProductFlags.OutlookAddin)]
		public int TemplateSequential { get; set; }

        public IEnvelope Envelope { get; set; }
        /// <summary>
        /// Must be set before a TemplateSequential lookup, because it is passed straight to
        /// GetTemplateSequentialNumber.
        /// </summary>
        public Guid UniqueIdentifier { get; set; }

		public object GetValue(RenderProperties.RenderSourceKeyPair sourceKeyPair)
		{
			// Only the key of the pair is used; the source part is not checked.
			return GetSequencerProperty(sourceKeyPair.Key);
		}

		public PropertyInfo[] GetPropertyInfo()
		{
			return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
		}

	    private object GetSequencerProperty(string propertyKey)
		{
			// Keys are matched exactly and case-sensitively against the second UserPropertyName
			// argument. Any other key falls through to null.
			switch (propertyKey)
			{
				case "UserSequential":
					int? hashCode = GetUserHashCode();

					// When no user can be identified, 0 is returned without calling the sequencer.
					// The cast is only reached once HasValue is true.
					return hashCode.HasValue ? Sequencers.GetUserSequential((int) hashCode) : 0;

				case "Random":
					return Sequencers.GetRandomNumber();

				case "Fixed":
					return Sequencers.GetFixedNumber();

				case "ServerSequential":
					return Sequencers.GetServerSequenceNumber();

			    case "TemplateSequential":
			        return Sequencers.GetTemplateSequentialNumber(UniqueIdentifier);
			}

			return null;
		}

        private int? GetUserHashCode()
        {
            LocalDirectoryEntry directoryEntry = null;

            if (Envelope == null)
            {
                return null;
            }

            // Sender takes precedence. If Sender exists but its DirectoryEntry is null,
            // Message.From is not tried, and the method returns null.
            if (Envelope.Sender != null)
            {
                directoryEntry = Envelope.Sender.DirectoryEntry;
            }
            else if (Envelope.Message != null && Envelope.Message.From != null)
            {
                directoryEntry = Envelope.Message.From.DirectoryEntry;
            }
            if (directoryEntry == null)
            {
                return null;
            }
                         
            // The entry's hash code is the only user identity passed to GetUserSequential, so two
            // entries with equal hash codes share a sequence.
            return directoryEntry.GetHashCode();
        }
	}
}
