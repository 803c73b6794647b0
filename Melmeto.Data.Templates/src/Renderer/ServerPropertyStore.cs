/*
 * Property store for the "Server" source. It exposes the server's IP address, distinguished name,
 * locale, name and fully qualified domain name as insertable fields. GetValue dispatches on the
 * key to a RenderPropertiesHelpers call, so each value is computed at lookup time. The string
 * properties are never read; they carry the category, display name, description, icon, key and
 * product attributes that GetPropertyInfo exposes through reflection.
 */
using System.Reflection;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Messaging;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Data.Templates.Renderer
{
    [PropertyStoreSource("Server")]
	internal class ServerPropertyStore : IPropertyStore
	{
        /// <summary>
        /// All five fields share CategorySort "010" and the same product flags. The flags include
        /// TransportRules, but not MailRules as the Sequencers fields do.
        /// </summary>
        [LocalizedCategory(typeof(ServerPropertyStore), "MailRulesImprint_IPAddress_Category")]
		[CategorySort("010")]
        [LocalizedDisplayName(typeof(ServerPropertyStore), "MailRulesImprint_IPAddress_DisplayName")]
        [LocalizedDescription(typeof(ServerPropertyStore), "MailRulesImprint_IPAddress_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Server", "IPAddress")]
        [SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.OutlookAddin | SupportedProductFlags.TransportRules)]
		public string IPAddress { get; set; }

		[LocalizedCategory(typeof(ServerPropertyStore), "MailRulesImprint_ServerDistinguishedName_Category")]
		[CategorySort("010")]
        [LocalizedDisplayName(typeof(ServerPropertyStore), "MailRulesImprint_ServerDistinguishedName_DisplayName")]
        [LocalizedDescription(typeof(ServerPropertyStore), "MailRulesImprint_ServerDistinguishedName_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Server", "ServerDistinguishedName")]
        [SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.OutlookAddin | SupportedProductFlags.TransportRules)]
		public string ServerDistinguishedName { get; set; }

		[LocalizedCategory(typeof(ServerPropertyStore), "MailRulesImprint_ServerLocale_Category")]
        [CategorySort("010")]
        [LocalizedDisplayName(typeof(ServerPropertyStore), "MailRulesImprint_ServerLocale_DisplayName")]
        [LocalizedDescription(typeof(ServerPropertyStore), "MailRulesImprint_ServerLocale_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Server", "ServerLocale")]
        [SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.OutlookAddin | SupportedProductFlags.TransportRules)]
		public string ServerLocale { get; set; }


		[LocalizedCategory(typeof(ServerPropertyStore), "MailRulesImprint_ServerName_Category")]
		[CategorySort("010")]
        [LocalizedDisplayName(typeof(ServerPropertyStore), "MailRulesImprint_ServerName_DisplayName")]
        [LocalizedDescription(typeof(ServerPropertyStore), "MailRulesImprint_ServerName_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Server", "ServerName")]
        [SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.OutlookAddin | SupportedProductFlags.TransportRules)]
		public string ServerName { get; set; }
		
		[LocalizedCategory(typeof(ServerPropertyStore), "MailRulesImprint_ServerQualifiedDomainName_Category")]
		[CategorySort("010")]
        [LocalizedDisplayName(typeof(ServerPropertyStore), "MailRulesImprint_ServerQualifiedDomainName_DisplayName")]
        [LocalizedDescription(typeof(ServerPropertyStore), "MailRulesImprint_ServerQualifiedDomainName_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("Server", "ServerQualifiedDomainName")]
        [SupportedProducts(SupportedProductFlags.SignatureManager | SupportedProductFlags.OutlookAddin | SupportedProductFlags.TransportRules)]
		public string ServerQualifiedDomainName { get; set; }

        public IEnvelope Envelope { get; set; }

		public object GetValue(RenderProperties.RenderSourceKeyPair sourceKeyPair)
		{
			// Only the key of the pair is consulted; the source part is not checked here.
			return GetServerProperty(sourceKeyPair.Key);
		}

		public PropertyInfo[] GetPropertyInfo()
		{
			// Reflection returns Envelope along with the five attributed fields, although Envelope
			// carries none of their attributes.
			return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
		}

		private object GetServerProperty(string propertyKey)
		{
			// Each case string must equal the second UserPropertyName argument of its property, so
			// renaming a key means changing both places. Any unmatched key returns null.
			switch (propertyKey)
			{
				case "IPAddress":
					// Nothing is cached in this store, so every lookup of a server field calls its
					// helper again.
					return RenderPropertiesHelpers.GetIPAddress();

				case "ServerDistinguishedName":
					return RenderPropertiesHelpers.GetServerDistinguishedName();

				case "ServerLocale":
					return RenderPropertiesHelpers.GetServerLocale();

				case "ServerName":
					return RenderPropertiesHelpers.GetServerName();

				case "ServerQualifiedDomainName":
					return RenderPropertiesHelpers.GetServerQualifiedDomainName();
			}

			return null;
		}
	}
}
