/*
 * Supplies template values for previews by mixing fixed sample data with whatever a real envelope
 * can give. UpdateProperties rebuilds the cache and first seeds a few derived entries. For each
 * requested property it then uses the sender or recipient sample dictionary when the key's source
 * and name match. Otherwise it asks a PropertyStoreController and falls back to the sender sample
 * by attribute name when that yields nothing. The typed getters read the cache with as casts like
 * the non-preview class, but GetString returns null rather than an empty string on a miss.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Melmeto.Common;
using Melmeto.Common.Imaging;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.DOM.PlainText;
using Melmeto.Data.DOM.Rtf;
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.Data.Templates.Resources;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Image = System.Drawing.Image;

namespace Melmeto.Data.Templates.Renderer
{
    internal sealed class PreviewRenderProperties : IRenderProperties, IDisposable
    {
        #region Private Constants

        /// <summary>
        /// Compared with string.Equals, which is case-sensitive, against each key's Source to
        /// choose which sample dictionary answers.
        /// </summary>
        private const string SenderADSource = "AD";

        private const string RecipientADSource = "RecipientAD";
        
        #endregion

        #region Private Variables

        /// <summary>
        /// Replaced on every UpdateProperties call and null before that and after Dispose, so
        /// SetValue and every getter need UpdateProperties to have run.
        /// </summary>
        private RenderPropertyCache _previewProperties;

        #endregion

        #region Private Properties

        /// <summary>
        /// Sample sender attributes keyed by attribute name, rebuilt from ExampleData on every
        /// read. Keys present with a null value, such as "photo" and "thumbnailLogo", still pass
        /// ContainsKey, so UpdateProperties stores null for them instead of asking the controller.
        /// "otherMobile" holds a list, which none of the typed getters returns, so every getter
        /// gives null for it.
        /// </summary>
        private static Dictionary<string, object> KarenGreen
        {
            get
            {
                Dictionary<string, object> karenGreen = new Dictionary<string, object>
                {
                    {"title", ExampleData.ExamplePerson1_Title},
                    {"department", ExampleData.ExamplePerson1_Department},
                    {"description", ExampleData.ExamplePerson1_Description},
                    {"info", ExampleData.ExamplePerson1_Info},
                    {"company", ExampleData.ExamplePerson1_Company},
                    {"physicalDeliveryOfficeName", ExampleData.ExamplePerson1_DeliveryOffice},
                    {"postalAddress", ExampleData.ExamplePerson1_PostalAddress},
                    {"displayName", ExampleData.ExamplePerson1_DisplayName},
                    {"givenName", ExampleData.ExamplePerson1_GivenName},
                    {"initials", ExampleData.ExamplePerson1_Initials},
                    {"sn", ExampleData.ExamplePerson1_Surname},
                    {"mail", ExampleData.ExamplePerson1_Email},
                    {"telephoneNumber", ExampleData.ExamplePerson1_Telephone},
                    {"mobile", ExampleData.ExamplePerson1_Mobile},
                    {
                        "otherMobile", new List<object>()
                        {
                            ExampleData.ExamplePerson1_OtherPhone1, 
                            ExampleData.ExamplePerson1_OtherPhone2
                        }
                    },
                    {"facsimileTelephoneNumber", ExampleData.ExamplePerson1_Fax},
                    {"streetAddress", ExampleData.ExamplePerson1_StreetAddress},
                    {"l", ExampleData.ExamplePerson1_City},
                    {"st", ExampleData.ExamplePerson1_State},
                    {"postalCode", ExampleData.ExamplePerson1_ZipCode},
                    {"wWWHomePage", ExampleData.ExamplePerson1_HomePage},
                    {"homePhone", ExampleData.ExamplePerson1_HomePhone},
                    {"personalTitle", ExampleData.ExamplePerson1_PersonalTitle},
                    {"homePostalAddress", ExampleData.ExamplePerson1_HomePostalAddress},
                    {
                        "thumbnailPhoto", ExampleData.ExamplePerson1_ThumbnailPhoto
                    },
                    {"photo", null},
                    {
                        "jpegPhoto", ExampleData.ExamplePerson1_JPEGPhoto
                    },
                    {"thumbnailLogo", null},
                    {
                        "extensionAttribute1", ExampleData.ExamplePerson1_ExtensionAttribute1
                    },
                    {
                        "extensionAttribute2", ExampleData.ExamplePerson1_ExtensionAttribute2
                    },
                    { "c", ExampleData.ExamplePerson1_Country},
                    { "countryCode", ExampleData.ExamplePerson1_CountryCode},
                    { "postOfficeBox", ExampleData.ExamplePerson1_PostOfficeBox}
                };
                
                return karenGreen;
            }
        }

        /// <summary>
        /// Sample recipient attributes, also built fresh on each read. It lacks "info",
        /// "otherMobile" and "extensionAttribute2", so a recipient property with one of those names
        /// goes to the controller and, if that yields nothing, takes the sender sample's value. Its
        /// "countryCode" is a boxed int, so GetInteger returns it while GetString gives null. Empty
        /// strings such as "initials" are stored as empty and are not replaced from the sender
        /// sample.
        /// </summary>
        private static Dictionary<string, object> GeorgeWrong
        {
            get
            {
                Dictionary<string, object> georgeWrong = new Dictionary<string, object>
                {
                    {"title", "Media Buyer"},
                    {"department", ExampleData.ExamplePerson1_Department},
                    {"description", "Chris is responsible for negotiating advertising space"},
                    {"company", "Sample Group"},
                    {
                        "physicalDeliveryOfficeName", "Sample House"
                    },
                    {
                        "postalAddress", "Sample House\r\n Street\r\nTown\r\nCounty"
                    },
                    {"displayName", "Chris Lane"},
                    {"givenName", "Chris"},
                    {"initials", ""},
                    {"sn", "Lane"},
                    {"mail", "chrisl@sample-group.example"},
                    {"telephoneNumber", "020 123 4567"},
                    {"mobile", "020 123 4568"},
                    {"facsimileTelephoneNumber", "020 123 4569"},
                    {"streetAddress", "Sample House\r\nStreet\r\n"},
                    {"l", "Town"},
                    {"st", "County"},
                    {"postalCode", "Zip/Postcode"},
                    {"wWWHomePage", "www.sample-group.example"},
                    {"homePhone", ""},
                    {"personalTitle", ""},
                    {"homePostalAddress", ""},
                    {"thumbnailPhoto", null},
                    {"photo", null},
                    {
                     "jpegPhoto", Icons.GeorgeWrong_JPEGPhoto   
                    },
                    {"thumbnailLogo", null},
                    {"extensionAttribute1", ExampleData.ExamplePerson1_ExtensionAttribute1},
                    {"c", ExampleData.ExamplePerson1_Country},
                    {"countryCode", 826},
                    {"postOfficeBox", ExampleData.ExamplePerson1_PostOfficeBox}
                };

                return georgeWrong;
            }
        }
        #endregion
        #region Public Properties   
        /// <summary>
        /// Copied into the controller in UpdateProperties; they matter only for properties that the
        /// sample dictionaries do not answer.
        /// </summary>
        public CategorizerBase<string, MailUser> Categorizer { get; set; }

        public DOMSplitter DomSplitter { get; set; }

        public Guid UniqueIdentifier { get; set; }

        public bool UseSenderAsFrom { get; set; }

        public MailUser Recipient { get; set; }

        public bool UseOriginalBody { get; set; }
        #endregion

        #region Public Methods

        public void UpdateProperties(IEnvelope envelope, IEnumerable<PropertyInfo> usedProperties)
        {
            // An array is used as is; any other sequence is copied into an array here, before the
            // cache is reset.
            PropertyInfo[] repeatableProperties = usedProperties as PropertyInfo[] ?? usedProperties.ToArray();

            _previewProperties = new RenderPropertyCache();

            // Seeded before the loop, so these entries exist even if no requested property maps to
            // them. The sample branches below overwrite a matching key, but the controller branch
            // skips keys already cached. For example, a requested Envelope/MessageSender property
            // keeps the sample address seeded here.
            AddDerivedPropertiesForPreview();

            PropertyStoreController storeController = new PropertyStoreController(envelope)
            {
                DomSplitter = DomSplitter,
                Categorizer = Categorizer,
                Recipient = Recipient,
                UniqueIdentifier = UniqueIdentifier,
                UseSenderAsFrom = UseSenderAsFrom,
                UseOriginalBody = UseOriginalBody
            };

            foreach (PropertyInfo propInfo in repeatableProperties)
            {
                // Properties for which ExtractKey yields no key are skipped entirely, and nothing
                // is stored for them.
                RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
                if (key != null)
                {
                    // Worked case: a property with Source "AD" and Key "title" takes the sender
                    // sample's title and never reaches the controller.
                    if (key.Source.Equals(SenderADSource) && KarenGreen.ContainsKey(key.Key))
                    {
                        _previewProperties.SetValue(key, KarenGreen[key.Key]);
                    }
                    else if (key.Source.Equals(RecipientADSource) && GeorgeWrong.ContainsKey(key.Key))
                    {
                        _previewProperties.SetValue(key, GeorgeWrong[key.Key]);
                    }
                    else
                    {
                        // This replaces key with the controller's own key, so the Contains check
                        // and the sender-sample fallback below both use that key rather than the
                        // one from ExtractKey.
                        var data = storeController.GetValue(propInfo, out key);

                        // A key already cached, whether a seeded entry or one stored for an
                        // earlier property with the same key, keeps its value, and the
                        // controller's result is dropped.
                        if (!_previewProperties.Contains(key))
                        {
                            if (data != null)
                            {
                                _previewProperties.SetValue(key, data);
                            }
                            else
                            {
                                // The sender sample is tried by attribute name whatever the key's
                                // source, so a recipient attribute missing from the recipient
                                // sample shows the sender's value. When no match is found, nothing
                                // is stored and the getters return null.
                                if (KarenGreen.ContainsKey(key.Key))
                                {
                                    _previewProperties.SetValue(key, KarenGreen[key.Key]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fixed entries under names the sample dictionaries do not hold, since their keys compare
        /// case-sensitively ("CountryCode" differs from "countryCode"). Both country entries come
        /// from the sender sample's "c" value, and the explicit cast requires that value to be a
        /// string or null.
        /// </summary>
        private void AddDerivedPropertiesForPreview()
        {
            _previewProperties.SetValue(new RenderSourceKeyPair(SenderADSource, "ManagerEmail"), ExampleData.ExamplePerson4_Email);
            _previewProperties.SetValue(new RenderSourceKeyPair(SenderADSource, "ManagerDisplayName"), ExampleData.ExamplePerson4_DisplayName);

            _previewProperties.SetValue(new RenderSourceKeyPair(SenderADSource, "CountryCode"), KarenGreen["c"]);
            _previewProperties.SetValue(new RenderSourceKeyPair(SenderADSource, "CountryString"), ISO3166.GetCountyString((string)KarenGreen["c"]));

            _previewProperties.SetValue(new RenderSourceKeyPair("Envelope", "MessageSender"), ExampleData.ExamplePerson1_Email);
            // Stores an explicit null, so the key counts as present: Contains succeeds, the
            // controller branch will not fill it, and the getters return null.
            _previewProperties.SetValue(new RenderSourceKeyPair("Envelope", "MessageSentOnBehalfOf"), null);
        }

        public void SetValue(PropertyInfo propInfo, object value)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            // Adds or replaces one entry, overriding anything UpdateProperties put there; the
            // cache must already exist.
            _previewProperties.SetValue(key, value);
        }

        public string GetString(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            // A property with no key and an uncached one both give null here, where the
            // non-preview class gives an empty string.
            if (key == null) return null;

            if (!_previewProperties.Contains(key))
                return null;

            return _previewProperties.GetValue(key) as string;
        }

        public MarkupImage GetImage(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            if (key == null) return default(MarkupImage);

            if (!_previewProperties.Contains(key))
                return null;

            // Only System.Drawing.Image values are wrapped in a MarkupImage; a sample value of any
            // other type gives null.
            Image image = _previewProperties.GetValue(key) as Image;

            if (image != null)
                return new MarkupImage(image);

            return null;
        }

        public DateTime? GetDateTime(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            if (key == null) return null;

            if (!_previewProperties.Contains(key))
                return null;

            // The nullable as cast gives null unless the cached object is a boxed DateTime.
            return _previewProperties.GetValue(key) as DateTime?;
        }

        public IFormatWriter GetFormatWriter(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            if (key == null) return null;

            if (!_previewProperties.Contains(key))
                return null;

            return _previewProperties.GetValue(key) as IFormatWriter;
        }

        public bool? GetBoolean(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            if (key == null) return default(bool?);

            if (!_previewProperties.Contains(key))
                return default(bool?);

            // Gives null for a missing key, an uncached key or a cached value that is not a boxed
            // bool.
            return _previewProperties.GetValue(key) as bool?;
        }

        public int? GetInteger(PropertyInfo propInfo)
        {
            RenderSourceKeyPair key = RenderedImprintHelpers.ExtractKey(propInfo);
            if (key == null) return default(int?);

            if (!_previewProperties.Contains(key))
                return default(int?);

            // No conversion is attempted, so a sample value held as a string gives null; only a
            // boxed int is returned.
            return _previewProperties.GetValue(key) as int?;
        }

        public List<IInsertableObject> GetFields(List<Type> specifiedTypes, List<string> specifiedSources)
        {
            // This is the same call as in the non-preview class, so previews list fields from the
            // controller and not from the sample dictionaries.
            PropertyStoreController controller = new PropertyStoreController(null);
            return controller.GetFields(specifiedTypes, specifiedSources);
        }

        public void Dispose()
        {
            // Only drops references and disposes none of the objects; afterwards UpdateProperties
            // must run again before any getter or SetValue is used.
            if (Categorizer != null)
                Categorizer = null;

            if (DomSplitter != null)
                DomSplitter = null;

            if (_previewProperties != null)
                _previewProperties = null;

            if (Recipient != null)
                Recipient = null;
        }

        #endregion
    }
}
