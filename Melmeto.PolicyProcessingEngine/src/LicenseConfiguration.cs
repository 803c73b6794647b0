/*
 * Keeps licence file text as a PPE property, parses it into a License on demand, and reports the
 * licence state of each capability. Every refresh makes sure a single process-wide timer exists;
 * it first fires at 23:59:59 today and then daily. On each tick it re-queries every registered
 * configuration's cached capability states, raises LicenseUpdateRequired where any state changed,
 * and raises LicenseReevaluted for all of them. A configuration is registered in the static table
 * the first time its licence loads, and its finalizer removes it.
 */
namespace Melmeto.PolicyProcessingEngine
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Threading;
    using Melmeto.Licensing;
    using Melmeto.PolicyProcessingEngine.Resources;

    public class LicenseConfiguration : PPEObject
    {
        #region Fields
        #region Public

        public struct PropertyNames
        {
            public static string LicenseFileData = "LicenseConfiguration.LicenseData";
        }

        #endregion
        #region Private

        private License m_License;
        /// <summary>
        /// Holds the last state returned per capability by the public GetCapabilityState. This same
        /// Hashtable is the value stored for this instance in Configurations, and the timer
        /// compares fresh states against it.
        /// </summary>
        private Hashtable capabilityStatuses;
        /// <summary>
        /// Static fields shared by every instance: one timer and one registry for the whole
        /// process.
        /// </summary>
        private static Timer updateTimer = null;
        private static Hashtable configurations = null;

        #endregion
        #endregion
        #region Properties
        #region Public

        public string LicenseFileData
        {
            get { return Convert.ToString(Properties[LicenseConfiguration.PropertyNames.LicenseFileData].Value); }
            set
            {
                // Parses the new text before storing it, so License reflects the value right away.
                RefreshLicense(value);

                Properties[LicenseConfiguration.PropertyNames.LicenseFileData].Value = value;
            }
        }
        public License License
        {
            get
            {
                // While no licence is loaded, each read retries parsing the stored text; empty or
                // invalid text leaves the result null.
                if (m_License == null)
                {
                    this.RefreshLicense(LicenseFileData);
                }

                return m_License;
            }
        }

        public event EventHandler LicenseModified;

        protected virtual void OnLicenseModified(EventArgs e)
        {
            if (LicenseModified != null)
                LicenseModified(this, e);
        }

        public event EventHandler LicenseUpdateRequired;

        protected virtual void OnLicenseUpdateRequired(EventArgs e)
        {
            if (LicenseUpdateRequired != null)
                LicenseUpdateRequired(this, e);
        }

        public event EventHandler LicenseReevaluted;

        protected virtual void OnLicenseReevaluted(EventArgs e)
        {
            if (LicenseReevaluted != null)
                LicenseReevaluted(this, e);
        }

        #endregion
        #region Private

        private static Timer UpdateTimer
        {
            get
            {
                return LicenseConfiguration.updateTimer;
            }
        }

        private static Hashtable Configurations
        {
            get
            {
                // Created lazily. Keys are configurations and values are their capability status
                // tables.
                if (LicenseConfiguration.configurations == null)
                {
                    LicenseConfiguration.configurations = new Hashtable();
                }

                return LicenseConfiguration.configurations;
            }
        }

        #endregion
        #endregion
        #region Constructors
        #region Public

        public LicenseConfiguration()
        {
            // Any change to the stored licence text reparses it and raises LicenseModified.
            this.Properties[LicenseConfiguration.PropertyNames.LicenseFileData].PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(LicenseConfiguration_PPEPropertyChanged);
            this.capabilityStatuses = new Hashtable();
        }

        #endregion
        #endregion
        #region Destructors
        #region Public
        #endregion
        #region Private
        #endregion
        #region Protected

        ~LicenseConfiguration()
        {
            if (LicenseConfiguration.Configurations.ContainsKey(this))
            {
                LicenseConfiguration.Configurations.Remove(this);
            }
        }
        #endregion
        #endregion
        #region Methods
        #region Public

        public override long Checksum
        {
            get
            {
                // Adds the day, month and year of each SKU licence's start. For example, a start
                // with Day 15, Month 3 and Year Y adds 18 + Y; with no licence the sum is 0.
                long checksum = 0;
                if (License != null)
                {
                    foreach (SKULicense skuLicense in License.SKULicenses)
                    {
                        checksum += skuLicense.LicenseStart.Day;
                        checksum += skuLicense.LicenseStart.Month;
                        checksum += skuLicense.LicenseStart.Year;
                    }
                }

                return checksum;
            }
        }

        public LicenseState GetCapabilityState(Capability capability)
        {
            // The public path caches the result, and that cached state is what the daily timer
            // later compares with.
            return GetCapabilityState(capability, true);
        }

        /// <summary>
        /// The timer passes keepCache false, so its comparison leaves the cache alone and keeps
        /// reporting a change until a public call refreshes it.
        /// </summary>
        private LicenseState GetCapabilityState(Capability capability, bool keepCache)
        {
            if (License == null)
            {
                // A missing licence is returned directly and is never cached.
                return LicenseState.Missing;
            }
            else
            {
                LicenseState licenseState = License.GetCapabilityState(capability.Id, capability.CapabilityVersion);

                if (keepCache)
                {
                    this.capabilityStatuses[capability] = licenseState;
                }

                return licenseState;
            }
        }

        public bool CapabilityLicensed(Capability capability)
        {
            // Only OK, NHSDataset and FreeTrial count as licensed.
            switch (GetCapabilityState(capability))
            {
                case LicenseState.OK:
                case LicenseState.NHSDataset:
                case LicenseState.FreeTrial:
                    return true;
                default:
                    return false;
            }
        }

        public bool CapabilityEnabled(Capability capability)
        {
            // Broader than CapabilityLicensed: Missing, PendingVersion and Expired still leave the
            // capability usable, while Invalid and every other unlisted state disable it.
            switch (GetCapabilityState(capability))
            {
                case LicenseState.Missing:
                case LicenseState.PendingVersion:
                case LicenseState.Expired:
                case LicenseState.OK:
                case LicenseState.NHSDataset:
                case LicenseState.FreeTrial:
                    return true;
                default:
                    return false;
            }
        }

        public Icon GetLicenseStateModifier(LicenseState licenseState)
        {
            // Maps a state to an overlay icon; states without an overlay, such as OK, return null.
            switch (licenseState)
            {
                case LicenseState.PendingVersion:
                    return Resources.Icons.VersionModifier;
                case LicenseState.Missing:
                case LicenseState.Invalid:
                    return Resources.Icons.ErrorModifier;
                case LicenseState.Expired:
                    return Resources.Icons.WarnModifier;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The processing pipeline asks this before it builds: true when a SKU of the loaded licence is for
        /// the release.
        /// </summary>
        public bool ReleaseLicensed(Guid releaseId)
        {
            if (License == null)
            {
                return false;
            }

            foreach (SKULicense skuLicense in License.SKULicenses)
            {
                // SKU licences without a SKU list are skipped rather than failing the search.
                if (skuLicense.SKUs == null)
                    continue;
                foreach (SKU sku in skuLicense.SKUs)
                {
                    if (sku.ReleaseId == releaseId)
                        return true;
                }
            }

            return false;
        }

        public bool CapabilityHasLicenseWarning(Capability capability)
        {
            // Only Expired produces a warning; Missing and Invalid do not.
            switch (GetCapabilityState(capability))
            {
                case LicenseState.Expired:
                    return true;
                default:
                    return false;
            }
        }

        #endregion
        #region Private

        private void CreateTimer()
        {
            // Runs only while no shared timer exists, so every instance after the first reuses it.
            if (LicenseConfiguration.UpdateTimer == null)
            {
                DateTime fireTime;
                TimeSpan triggerTime;
                TimeSpan retryTime = TimeSpan.FromDays(1);

                // For example, if the time now is 22:00:00, the first tick comes after 1 h 59 min
                // 59 s (7,199,000 ms), and ticks then repeat every 86,400,000 ms.
                fireTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                triggerTime = fireTime.Subtract(DateTime.Now);

                LicenseConfiguration.updateTimer = new Timer(LicenseConfiguration.updateTimer_Trigger, null,
                        Convert.ToInt32(triggerTime.TotalMilliseconds),
                        Convert.ToInt32(retryTime.TotalMilliseconds));
            }
        }

        private void RefreshLicense(string licenseData)
        {
            // Cleared first, so that empty or rejected text leaves no licence loaded.
            m_License = null;

            CreateTimer();

            if (!string.IsNullOrEmpty(licenseData))
            {
                try
                {
                    m_License = License.Load(licenseData);

                    // Registered only after a successful load, and only once, because
                    // Hashtable.Add throws on a duplicate key.
                    if (!Configurations.ContainsKey(this))
                    {
                        Configurations.Add(this, capabilityStatuses);
                    }
                }
                catch (InvalidLicenseException)
                {
                    // An invalid licence leaves no licence and drops the shared timer reference,
                    // so the next refresh creates a new timer. Exceptions of other types propagate
                    // to the caller.
                    m_License = null;
                    LicenseConfiguration.updateTimer = null;
                }
            }
        }

        private void LicenseConfiguration_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            // Reparses before notifying, so handlers of LicenseModified see the new License.
            RefreshLicense(LicenseFileData);
            OnLicenseModified(EventArgs.Empty);
        }

        /// <summary>
        /// Runs on a thread-pool thread, as System.Threading.Timer callbacks do, so the events it
        /// raises arrive on that thread.
        /// </summary>
        private static void updateTimer_Trigger(object state)
        {
            foreach (LicenseConfiguration configuration in Configurations.Keys)
            {
                bool updateRequired = false;
                foreach (Capability capability in configuration.capabilityStatuses.Keys)
                {
                    LicenseState storedStatus = (LicenseState)configuration.capabilityStatuses[capability];

                    // For example, if a capability was cached as OK and now reads Expired, one
                    // mismatch is enough to request an update, and the remaining capabilities are
                    // not checked.
                    if (storedStatus != configuration.GetCapabilityState(capability, false))
                    {
                        updateRequired = true;
                        break;
                    }
                }

                if (updateRequired)
                {
                    configuration.OnLicenseUpdateRequired(EventArgs.Empty);
                }

                // Raised for every registered configuration, whether or not anything changed.
                configuration.OnLicenseReevaluted(EventArgs.Empty);
            }
        }

        #endregion
        #region Protected

        protected override void DefineProperties()
        {
            // Defaults to an empty string, so License stays null until licence text is set.
            DefineProperty(LicenseConfiguration.PropertyNames.LicenseFileData, typeof(string), string.Empty);
        }

        #endregion
        #endregion
    }
}
