using System;

namespace Melmeto.Licensing
{
    /// <summary>
    /// Result of License.GetLimitationStatus: OK, Warning (limited, still running) or Error (used up
    /// or not readable), with a line of text for the administrator.
    /// </summary>
    [Serializable]
    public class LimitationState
    {
        public LimitationState(LicenseState licenseState, string infoAsPlainText)
        {
            LicenseState = licenseState;
            InfoAsPlainText = infoAsPlainText;
        }

        public LicenseState LicenseState { get; private set; }

        public string InfoAsPlainText { get; private set; }
    }
}
