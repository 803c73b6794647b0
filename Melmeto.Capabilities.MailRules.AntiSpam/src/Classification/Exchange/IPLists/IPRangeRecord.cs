/*
 * Holds one list entry as a start and an end address and keeps it in step with the base record's
 * range text. Setting either address rewrites the text through UpdateRange, inside an owner
 * BeginUpdate/EndUpdate pair when the owner chain exists. Because both addresses are XmlIgnore,
 * UpdateStartAndEnd parses them back out of the text after deserialization and on OnPSLoaded.
 * Validation requires each address to be set and the pair to form a low-high range.
 */
using System;
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using AddressRange = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRange;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists
{
    public class IPRangeRecord : IPRecord
    {
        [XmlIgnore]
        public IPvxAddress StartIPAddress
        {
            get { return (IPvxAddress)Properties[ExtraPropertyNames.StartIPAddress].Value; }
            // The finally block keeps BeginUpdate and EndUpdate paired even if the store or
            // UpdateRange throws.
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[ExtraPropertyNames.StartIPAddress].Value = value;
                    UpdateRange();
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        [XmlIgnore]
        public IPvxAddress EndIPAddress
        {
            get { return (IPvxAddress)Properties[ExtraPropertyNames.EndIPAddress].Value; }
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[ExtraPropertyNames.EndIPAddress].Value = value;
                    UpdateRange();
                }
                finally
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.EndUpdate();
                    }
                }
            }
        }

        protected override void DefineProperties()
        {
            base.DefineProperties();
            DefineProperty(ExtraPropertyNames.StartIPAddress, typeof(IPvxAddress), IPvxAddress.None, new Validator(ValidateStartAddress));
            DefineProperty(ExtraPropertyNames.EndIPAddress, typeof(IPvxAddress), IPvxAddress.None, new Validator(ValidateEndIPAddress));
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();
            UpdateStartAndEnd();
        }

        /// <summary>
        /// Only text that parses to a low-high range updates the parts; start is set before end and
        /// each setter rewrites the text, so between the two assignments the text pairs the new
        /// start with the old end. Failures of the two caught kinds leave both addresses as they
        /// were.
        /// </summary>
        private void UpdateStartAndEnd()
        {
            try
            {
                IPRange ip = AddressRange.Parse(this.IPRange);
                if (ip.RangeFormat == AddressRange.Format.LoHi)
                {
                    StartIPAddress = ip.LowerBound;
                    EndIPAddress = ip.UpperBound;
                }
            }
            catch (FormatException ex) { }
            catch (ArgumentOutOfRangeException ex) { }
        }

        public override void OnPSLoaded()
        {
            base.OnPSLoaded();
            UpdateStartAndEnd();
        }

        /// <summary>
        /// Valid only when CreateIPRange accepts the two addresses and reports low-high format; a
        /// caught exception's message is passed into the invalid result, and any other format is
        /// invalid without a message.
        /// </summary>
        protected override ValidationResult ValidateAddress(PPEProperty property)
        {
            string msg = string.Empty;
            try
            {
                IPRange ip = AddressRange.CreateIPRange(StartIPAddress, EndIPAddress);
                if (ip.RangeFormat == AddressRange.Format.LoHi)
                {
                    return property.CreateValidationResult(Validity.Valid);
                }
            }
            catch (FormatException ex) { msg = ex.Message; }
            catch (ArgumentOutOfRangeException ex) { msg = ex.Message; }

            if (!String.IsNullOrEmpty(msg))
            {
                return property.CreateValidationResult(Validity.Invalid, msg);
            }
            else
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
        }

        /// <summary>
        /// Both single-address validators reject only the unset default IPvxAddress.None; whether
        /// the pair forms a range is left to ValidateAddress.
        /// </summary>
        private ValidationResult ValidateStartAddress(PPEProperty property)
        {
            if (StartIPAddress != IPvxAddress.None)
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }

        private ValidationResult ValidateEndIPAddress(PPEProperty property)
        {
            if (EndIPAddress != IPvxAddress.None)
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }

        private void UpdateRange()
        {
            bool update = true;

            try
            {
                IPRange range = AddressRange.CreateIPRange(StartIPAddress, EndIPAddress);
                this.IPRange = range.ToString();
                update = false;
            }
            catch (FormatException ex) { }
            catch (ArgumentOutOfRangeException ex) { }

            if (update == true)
            {
                this.IPRange = String.Format("{0}-{1}", StartIPAddress, EndIPAddress); 
            }
        }
        
        /// <summary>
        /// Property keys qualified with this type's full name, so they differ from
        /// IPMaskRangeRecord's keys.
        /// </summary>
        public static class ExtraPropertyNames
        {
            public const string StartIPAddress = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRangeRecord.StartIPAddress";
            public const string EndIPAddress = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRangeRecord.EndIPAddress";
        }
    }
}
