using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Melmeto.LeanLicensing
{
    /// <summary>
    /// Checks a signed licence file (XML with an enveloped XML signature) for one capability of one release:
    /// &lt;License ReleaseId="..."&gt;&lt;Capability Id="..." Major=".." Minor=".." Users=".."/&gt;...&lt;Signature/&gt;&lt;/License&gt;.
    /// Users="Unlimited" licenses every user. A licence counts only when its signature verifies with the vendor's
    /// public key; that key is not part of this source, so no licence file verifies here and every one is refused.
    /// </summary>
    public sealed class LicenseValidator
    {
        /// <summary>The vendor's RSA public key (XML form); not in the source, so nothing verifies.</summary>
        private const string VendorPublicKeyXml = null;

        private const string UnlimitedUsers = "Unlimited";

        private readonly XmlDocument _license;
        private readonly bool _signatureValid;
        private XmlElement _capability;

        private LicenseValidator(XmlDocument license, bool signatureValid)
        {
            _license = license;
            _signatureValid = signatureValid;
        }

        /// <summary>
        /// Reads the licence at the path; a missing file gives a validator in the no-licence state, an unreadable one
        /// an invalid licence.
        /// </summary>
        public static LicenseValidator FromSignedLicense(string licenseFilePath)
        {
            if (!File.Exists(licenseFilePath))
            {
                return new LicenseValidator(null, false);
            }

            var document = new XmlDocument { PreserveWhitespace = true };
            try
            {
                document.Load(licenseFilePath);
            }
            catch (XmlException)
            {
                return new LicenseValidator(new XmlDocument(), false);
            }

            return new LicenseValidator(document, VerifySignature(document));
        }

        /// <summary>Picks the capability entry of the release that the later questions are about.</summary>
        public void SetCapabilityOfInterest(Guid releaseId, Guid capabilityId, CapabilityVersion version)
        {
            _capability = null;
            if (!_signatureValid || _license.DocumentElement == null ||
                !SameGuid(_license.DocumentElement.GetAttribute("ReleaseId"), releaseId))
            {
                return;
            }

            foreach (XmlElement capability in _license.DocumentElement.GetElementsByTagName("Capability"))
            {
                int major, minor;
                if (SameGuid(capability.GetAttribute("Id"), capabilityId) &&
                    int.TryParse(capability.GetAttribute("Major"), out major) &&
                    int.TryParse(capability.GetAttribute("Minor"), out minor) &&
                    (major > version.Major || (major == version.Major && minor >= version.Minor)))
                {
                    _capability = capability;
                    return;
                }
            }
        }

        public bool IsNoLicense()
        {
            return _license == null;
        }

        public bool IsLicensed()
        {
            return _capability != null;
        }

        /// <summary>The number of users the capability is licensed for; 0 when it is not licensed.</summary>
        public int UserCountLimit()
        {
            if (_capability == null)
            {
                return 0;
            }

            if (UserCountIsUnlimited())
            {
                return int.MaxValue;
            }

            int users;
            return int.TryParse(_capability.GetAttribute("Users"), out users) ? users : 0;
        }

        public bool UserCountIsUnlimited()
        {
            return _capability != null &&
                   string.Equals(_capability.GetAttribute("Users"), UnlimitedUsers, StringComparison.OrdinalIgnoreCase);
        }

        private static bool VerifySignature(XmlDocument document)
        {
            var signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count != 1 || string.IsNullOrEmpty(VendorPublicKeyXml))
            {
                return false;
            }

            using (var key = new RSACryptoServiceProvider())
            {
                key.FromXmlString(VendorPublicKeyXml);
                var signedXml = new SignedXml(document);
                signedXml.LoadXml((XmlElement) signatures[0]);
                return signedXml.CheckSignature(key);
            }
        }

        private static bool SameGuid(string text, Guid value)
        {
            Guid parsed;
            return Guid.TryParse(text, out parsed) && parsed == value;
        }
    }
}
