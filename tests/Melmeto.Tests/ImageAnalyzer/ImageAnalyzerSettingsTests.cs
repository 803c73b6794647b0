using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;
using Xunit;
using IASettings = Melmeto.Capabilities.MailRules.ImageAnalyzer.Settings;

namespace Melmeto.Tests.ImageAnalyzer
{
    /// <summary>
    /// The capability settings the evidence maintenance job reads: the retention period it trims by
    /// (60 days unless set) must not be zero.
    /// </summary>
    public class ImageAnalyzerSettingsTests
    {
        private static Validity RetentionValidity(IASettings settings)
        {
            var results = new Dictionary<PPEProperty, ValidationResult>();
            settings.Validate(results);
            return results[settings.Properties[IASettings.OverridePropertyNames.RetentionPeriod]].Validity;
        }

        [Fact]
        public void RetentionPeriodDefaultsToSixtyDaysAndRejectsZero()
        {
            var settings = new IASettings();
            Assert.Equal(60u, settings.RetentionPeriod);
            Assert.Equal(Validity.Valid, RetentionValidity(settings));

            settings.RetentionPeriod = 0;
            Assert.Equal(Validity.Invalid, RetentionValidity(settings));
            Assert.NotNull(settings.Resources.Icon);
        }
    }
}
