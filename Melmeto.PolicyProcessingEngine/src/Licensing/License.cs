using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Melmeto.Licensing
{
    /// <summary>
    /// The licence kept in the configuration (LicenseConfiguration.LicenseFileData) as XML. This build
    /// makes only the trial licence (Create, then the limitations MelmetoConfiguration.Create sets).
    /// A SKU without a limitation is a purchased licence, which needs the vendor's activation: no
    /// activation is available here, so Load refuses it.
    /// </summary>
    [Serializable]
    [XmlRoot("License")]
    public class License
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(License));

        public License()
        {
            SKULicenses = new List<SKULicense>();
        }

        public Guid ReleaseId { get; set; }

        public List<SKULicense> SKULicenses { get; set; }

        /// <summary>
        /// True when every SKU runs under a limitation.
        /// </summary>
        [XmlIgnore]
        public bool IsTrialOnly
        {
            get
            {
                foreach (SKULicense skuLicense in SKULicenses)
                {
                    if (skuLicense.SKUs == null)
                        continue;
                    foreach (SKU sku in skuLicense.SKUs)
                    {
                        if (sku.Limitation == null)
                            return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// A new licence for the release with one SKU licence starting today; the caller adds the SKUs.
        /// </summary>
        public static License Create(Guid releaseId)
        {
            License license = new License();
            license.ReleaseId = releaseId;
            license.SKULicenses.Add(new SKULicense { LicenseStart = DateTime.Today, SKUs = new List<SKU>() });
            return license;
        }

        public static License Load(string licenseData)
        {
            License license;
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(licenseData), new XmlReaderSettings { XmlResolver = null, DtdProcessing = DtdProcessing.Prohibit }))
                {
                    license = (License)Serializer.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                throw new InvalidLicenseException("The license data could not be read.", e);
            }

            if (license.SKULicenses == null || license.SKULicenses.Count == 0)
            {
                throw new InvalidLicenseException("The license holds no SKU license.");
            }

            foreach (SKULicense skuLicense in license.SKULicenses)
            {
                if (skuLicense.SKUs == null)
                    continue;
                foreach (SKU sku in skuLicense.SKUs)
                {
                    if (sku.Limitation == null)
                    {
                        throw new InvalidLicenseException(string.Format("The license for {0} has not been activated.", sku.Name));
                    }
                }
            }

            return license;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                Serializer.Serialize(writer, this);
            }
            return builder.ToString();
        }

        /// <summary>
        /// The best state any SKU gives the capability: OK (no limitation), FreeTrial (limited, not used
        /// up), PendingVersion (installed major version above the licensed one), Expired (limitation used
        /// up); Invalid when no SKU names it.
        /// </summary>
        public LicenseState GetCapabilityState(Guid capabilityId, CapabilityVersion capabilityVersion)
        {
            LicenseState best = LicenseState.Invalid;

            foreach (SKULicense skuLicense in SKULicenses)
            {
                if (skuLicense.SKUs == null)
                    continue;
                foreach (SKU sku in skuLicense.SKUs)
                {
                    if (sku.SKUCapabilities == null)
                        continue;
                    foreach (SKUCapability skuCapability in sku.SKUCapabilities)
                    {
                        if (skuCapability.IsSupport || skuCapability.CapabilityId != capabilityId)
                            continue;

                        LicenseState state;
                        if (IsNewerMajor(capabilityVersion, skuCapability.Version))
                        {
                            state = LicenseState.PendingVersion;
                        }
                        else
                        {
                            Limitation limitation = skuCapability.Limitation ?? sku.Limitation;
                            if (limitation == null)
                            {
                                state = LicenseState.OK;
                            }
                            else if (GetLimitationStatus(limitation, skuLicense.LicenseStart, null, null).LicenseState == LicenseState.Error)
                            {
                                state = LicenseState.Expired;
                            }
                            else
                            {
                                state = LicenseState.FreeTrial;
                            }
                        }

                        if (Rank(state) > Rank(best))
                        {
                            best = state;
                        }
                    }
                }
            }

            return best;
        }

        /// <summary>
        /// Evaluates a limitation counted from licenseStart. With both versions given, an installed major
        /// version above the licensed one is an error. No limitation is OK; a running limitation is a
        /// Warning that says what is left; a used-up or unreadable one is an Error.
        /// </summary>
        public static LimitationState GetLimitationStatus(Limitation limitation, DateTime licenseStart, CapabilityVersion installedVersion, CapabilityVersion licensedVersion)
        {
            if (IsNewerMajor(installedVersion, licensedVersion))
            {
                return new LimitationState(LicenseState.Error,
                    string.Format("Version {0} is installed; the license covers version {1}.", installedVersion, licensedVersion));
            }

            if (limitation == null || limitation.LimitationType == LimitationType.None)
            {
                return new LimitationState(LicenseState.OK, string.Empty);
            }

            switch (limitation.LimitationType)
            {
                case LimitationType.MailFlowProcessingCount:
                    int count;
                    if (!int.TryParse(limitation.LimitationArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out count))
                    {
                        return new LimitationState(LicenseState.Error, "The license limitation cannot be read.");
                    }

                    int used = (DateTime.Today - licenseStart.Date).Days;
                    int left = count - used;
                    if (left <= 0)
                    {
                        return new LimitationState(LicenseState.Error,
                            string.Format("The trial period of {0} days of mail flow processing has ended.", count));
                    }

                    return new LimitationState(LicenseState.Warning,
                        string.Format("The trial allows {0} more day(s) of mail flow processing.", left));

                default:
                    return new LimitationState(LicenseState.Error, "The license limitation is not known.");
            }
        }

        /// <summary>
        /// An identifier of this machine's installation, the same on every call.
        /// </summary>
        public static Guid GetEnvironmentId()
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant())));
            }
        }

        /// <summary>
        /// The key handed to licensed outside engines (the Commtouch library). Keys are made by the vendor's
        /// activation only, which is not available here: no key is made.
        /// </summary>
        public static string GenerateTrialKey()
        {
            throw new NotSupportedException("No licence key can be made without the vendor's activation.");
        }

        private static bool IsNewerMajor(CapabilityVersion installedVersion, CapabilityVersion licensedVersion)
        {
            return installedVersion != null && licensedVersion != null && installedVersion.Major > licensedVersion.Major;
        }

        private static int Rank(LicenseState state)
        {
            switch (state)
            {
                case LicenseState.OK:
                    return 4;
                case LicenseState.FreeTrial:
                    return 3;
                case LicenseState.PendingVersion:
                    return 2;
                case LicenseState.Expired:
                    return 1;
                default:
                    return 0;
            }
        }
    }
}
