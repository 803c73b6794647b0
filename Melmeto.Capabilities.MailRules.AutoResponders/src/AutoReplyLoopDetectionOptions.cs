/*
 * Holds the loop-protection limits for auto-replies: an on/off switch, a maximum response count
 * and a window, which default to on, 10 and 60. Both numbers share one validator. It demands a
 * value above zero only while both the parent auto-reply and loop detection itself are enabled.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    public class AutoReplyLoopDetectionOptions : ChildOption<AutoReplyOptions>
    {
        private const int defaultMaxAutoResponseCount = 10;
        private const int defaultWindow = 60;

        public AutoReplyLoopDetectionOptions()
            :base()
        {
        }

        public AutoReplyLoopDetectionOptions(AutoReplyOptions parent)
            : base(parent) 
        { 
        }

        /// <summary>
        /// The value is cast to int before any switch is checked, and then Parent.Enabled and this
        /// object's Enabled are read. For example, Window 0 or MaxAutoResponseCount -1 is Invalid
        /// when both switches are on. Either value is Valid if either switch is off.
        /// </summary>
        private ValidationResult ValidateIntGreaterThanZero(PPEProperty property)
        {
            int value = (int)property.Value;
            Validity validity = Validity.Valid;

            if (Parent.Enabled && Enabled)
            {
                validity = value <= 0 ? Validity.Invalid : Validity.Valid;
            }

            return property.CreateValidationResult(validity);
        }

        protected override void DefineProperties()
        {
            // Defaults to true, so loop protection is on in every newly built set of options.
            DefineProperty(
                PropertyNames.Enabled,
                typeof(bool),
                true);

            DefineProperty(
                PropertyNames.MaxAutoResponseCount, 
                typeof(int), 
                defaultMaxAutoResponseCount,
                new Validator(ValidateIntGreaterThanZero));
            
            DefineProperty(
                PropertyNames.Window,
                typeof(int),
                defaultWindow,
                new Validator(ValidateIntGreaterThanZero));
        }

        public static class PropertyNames
        {
            public const string MaxAutoResponseCount = "LoopDetectionOption.MaxAutoResponseCount";
            public const string Window = "LoopDetectionOption.Window";
            public const string Enabled = "LoopDetectionOption.Enabled";
        }

        public int MaxAutoResponseCount
        {
            get { return (int)Properties[PropertyNames.MaxAutoResponseCount].Value; }
            set { Properties[PropertyNames.MaxAutoResponseCount].Value = value; }
        }

        public int Window
        {
            get { return (int)Properties[PropertyNames.Window].Value; }
            set { Properties[PropertyNames.Window].Value = value; }
        }

        public bool Enabled
        {
            get { return (bool)Properties[PropertyNames.Enabled].Value; }
            set { Properties[PropertyNames.Enabled].Value = value; }
        }
    }
}
