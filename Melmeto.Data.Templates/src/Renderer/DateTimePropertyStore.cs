/*
 * Supplies current date and time values to template rendering through the IPropertyStore contract.
 * The public properties carry only attributes that describe each field. Their stored values are
 * never read here. GetValue ignores those values and reads the local clock on every call, picking
 * one component by the key it is given. GetPropertyInfo hands the reflected property list to
 * callers, which can read the attributes. Each case key in GetDateTimeProperty matches the second
 * argument of a UserPropertyName attribute, so a new property needs a matching case or it renders
 * as null.
 */
using System;
using System.Reflection;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.RenderProperties;
using System.ComponentModel.DataAnnotations;
using Melmeto.Messaging;

namespace Melmeto.Data.Templates.Renderer
{
    [PropertyStoreSource("DateTime")]
    [SupportedProducts(SupportedProductFlags.OnPremise | SupportedProductFlags.Online | SupportedProductFlags.HostedExchange)]
    internal class DateTimePropertyStore : IPropertyStore
    {
        /// <summary>
        /// The key for this property is DateTimeNow, not Now, and the switch returns the whole
        /// DateTime for it. It is the only property with a FragmentType attribute and the only one
        /// that also lists CloudServiceProvider.
        /// </summary>
        [LocalizedDisplayName(typeof(DateTimePropertyStore), "Imprint_Now_DisplayName")]
        [LocalizedDescription(typeof(DateTimePropertyStore), "Imprint_Now_Description")]
        [LocalizedCategory(typeof(DateTimePropertyStore), "Imprint_Now_Category")]
        [FragmentType(typeof(FormatableDateFragment))]
        [IconResource(typeof(Resources.Icons), "CurlyField")]
        [UserPropertyName("DateTime", "DateTimeNow")]
        [SupportedProducts(SupportedProductFlags.Online | SupportedProductFlags.OnPremise | SupportedProductFlags.HostedExchange | SupportedProductFlags.CloudServiceProvider)]
        public DateTime Now { get; set; }

        /// <summary>
        /// DayOfWeek is the one numeric field without OneBasedInteger, in line with its Range
        /// starting at 0 rather than 1.
        /// </summary>
        [LocalizedCategory(typeof(DateTimePropertyStore), "Imprint_DayOfWeek_Category")]
        [CategorySort("003")]
        [LocalizedDisplayName(typeof(DateTimePropertyStore), "Imprint_DayOfWeek_DisplayName")]
        [LocalizedDescription(typeof(DateTimePropertyStore), "Imprint_DayOfWeek_Description")]
        [IconResource(typeof(Resources.Icons), "CurlyField")]
        [Range(0, 6)]
        [UserPropertyName("DateTime", "DayOfWeek")]
        [SupportedProducts(SupportedProductFlags.Online | SupportedProductFlags.OnPremise | SupportedProductFlags.HostedExchange)]
        public int DayOfWeek { get; set; }


        [LocalizedCategory(typeof(DateTimePropertyStore), "Imprint_WeekOfYear_Category")]
        [CategorySort("003")]
        [LocalizedDisplayName(typeof(DateTimePropertyStore), "Imprint_WeekOfYear_DisplayName")]
        [LocalizedDescription(typeof(DateTimePropertyStore), "Imprint_WeekOfYear_Description")]
        [IconResource(typeof(Resources.Icons), "CurlyField")]
        [OneBasedInteger]
        [Range(1, 52)]
        [UserPropertyName("DateTime", "WeekOfYear")]
        [SupportedProducts(SupportedProductFlags.Online | SupportedProductFlags.OnPremise | SupportedProductFlags.HostedExchange)]
        public int WeekOfYear { get; set; }


        [LocalizedCategory(typeof(DateTimePropertyStore), "Imprint_DayOfYear_Category")]
        [CategorySort("003")]
        [LocalizedDisplayName(typeof(DateTimePropertyStore), "Imprint_DayOfYear_DisplayName")]
        [LocalizedDescription(typeof(DateTimePropertyStore), "Imprint_DayOfYear_Description")]
        [IconResource(typeof(Resources.Icons), "CurlyField")]
        [OneBasedInteger]
        [Range(1, 366)]
        [UserPropertyName("DateTime", "DayOfYear")]
        [SupportedProducts(SupportedProductFlags.Online | SupportedProductFlags.OnPremise | SupportedProductFlags.HostedExchange)]
        public int DayOfYear { get; set; }


        /// <summary>
        /// Year has no OneBasedInteger attribute, and its Range is capped only by int.MaxValue, so
        /// it gives no practical upper limit.
        /// </summary>
        [LocalizedCategory(typeof(DateTimePropertyStore), "Imprint_Year_Category")]
        [CategorySort("003")]
        [LocalizedDisplayName(typeof(DateTimePropertyStore), "Imprint_Year_DisplayName")]
        [LocalizedDescription(typeof(DateTimePropertyStore), "Imprint_Year_Description")]
        [IconResource(typeof(Resources.Icons), "CurlyField")]
        [UserPropertyName("DateTime", "Year")]
        [Range(1, int.MaxValue)]
        [SupportedProducts(SupportedProductFlags.Online | SupportedProductFlags.OnPremise | SupportedProductFlags.HostedExchange)]
        public int Year { get; set; }

        [LocalizedCategory(typeof(DateTimePropertyStore), "Imprint_Month_Category")]
        [CategorySort("003")]
        [LocalizedDisplayName(typeof(DateTimePropertyStore), "Imprint_Month_DisplayName")]
        [LocalizedDescription(typeof(DateTimePropertyStore), "Imprint_Month_Description")]
        [IconResource(typeof(Resources.Icons), "CurlyField")]
        [OneBasedInteger]
        [Range(1, 12)]
        [UserPropertyName("DateTime", "Month")]
        [SupportedProducts(SupportedProductFlags.Online | SupportedProductFlags.OnPremise | SupportedProductFlags.HostedExchange)]
        public int Month { get; set; }

        [LocalizedCategory(typeof(DateTimePropertyStore), "Imprint_Day_Category")]
        [CategorySort("003")]
        [LocalizedDisplayName(typeof(DateTimePropertyStore), "Imprint_Day_DisplayName")]
        [LocalizedDescription(typeof(DateTimePropertyStore), "Imprint_Day_Description")]
        [IconResource(typeof(Resources.Icons), "CurlyField")]
        [OneBasedInteger]
        [Range(1, 31)]
        [UserPropertyName("DateTime", "Day")]
        [SupportedProducts(SupportedProductFlags.Online | SupportedProductFlags.OnPremise | SupportedProductFlags.HostedExchange)]
        public int Day { get; set; }


        #region IPropertyStore Implementation
        public IEnvelope Envelope { get; set; }

        public object GetValue(RenderSourceKeyPair sourceKeyPair)
        {
            // Only the Key of the pair is used; the source half does not affect which value is
            // returned.
            return GetDateTimeProperty(sourceKeyPair.Key);
        }

        public PropertyInfo[] GetPropertyInfo()
        {
            // GetType() returns the runtime type, so a derived class's properties would be
            // included too. The list also contains Envelope, which has no UserPropertyName
            // attribute.
            return GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        #endregion IPropertyStore Implementation

        #region Private members
        private object GetDateTimeProperty(string propertyKey)
        {
            // The clock is read once per call and in local time, not UTC. Two fields rendered in
            // separate calls each read the clock again, so they can disagree if midnight passes
            // between the calls.
            var now = DateTime.Now;

            switch (propertyKey)
            {
                case "DateTimeNow":
                    return now;
                case "DayOfWeek":
                    return RenderPropertiesHelpers.GetDayOfWeek(now);
                case "WeekOfYear":
                    return RenderPropertiesHelpers.GetWeekOfYear(now);
                case "DayOfYear":
                    // This is DateTime's own one-based day number; for example, 31 December in a
                    // leap year gives 366.
                    return now.DayOfYear;
                case "Year":
                    return now.Year;
                case "Month":
                    return now.Month;
                case "Day":
                    return now.Day;
                default:
                    // Unmatched keys fall through to null, including Envelope and any key
                    // differing only in letter case, since a string switch compares ordinally.
                    return null;
            }
        }
        #endregion Private members
    }
}
