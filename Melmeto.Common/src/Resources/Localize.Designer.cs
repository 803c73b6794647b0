namespace Melmeto.Common.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strings of Localize.resx; each property reads its entry in the current UI culture (or Culture when set).
    /// </summary>
    internal class Localize
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("Melmeto.Common.Resources.Localize", typeof(Localize).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to daily, every {0} day(s).
        /// </summary>
        internal static string Daily_EveryNDays_ToString_daily__every__0__day_s_
        {
            get { return ResourceManager.GetString("Daily_EveryNDays_ToString_daily__every__0__day_s_", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to daily, every weekday.
        /// </summary>
        internal static string Daily_EveryWeekday_ToString_daily__every_weekday
        {
            get { return ResourceManager.GetString("Daily_EveryWeekday_ToString_daily__every_weekday", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to daily, every weekend day.
        /// </summary>
        internal static string Daily_EveryWeekendDay_ToString_daily__every_weekend_day
        {
            get { return ResourceManager.GetString("Daily_EveryWeekendDay_ToString_daily__every_weekend_day", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to monthly, on day {0} of every {1} month(s).
        /// </summary>
        internal static string Monthly_Cardinal_ToString_monthly__on_day__0__of_every__1__month_s_
        {
            get { return ResourceManager.GetString("Monthly_Cardinal_ToString_monthly__on_day__0__of_every__1__month_s_", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to monthly, on {0} of every {1} month(s).
        /// </summary>
        internal static string Monthly_Ordinal_ToString_monthly__on__0__of_every__1__month_s_
        {
            get { return ResourceManager.GetString("Monthly_Ordinal_ToString_monthly__on__0__of_every__1__month_s_", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to yearly, every {0} {1}.
        /// </summary>
        internal static string Yearly_Cardinal_ToString_yearly__every__0___1_
        {
            get { return ResourceManager.GetString("Yearly_Cardinal_ToString_yearly__every__0___1_", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to yearly, on {0}.
        /// </summary>
        internal static string Yearly_Ordinal_ToString_yearly__on__0_
        {
            get { return ResourceManager.GetString("Yearly_Ordinal_ToString_yearly__on__0_", resourceCulture); }
        }
    }
}
