/*
 * Holds one list entry as a start address plus a subnet mask and keeps it in step with the base
 * record's range text. Setting either part rewrites that text through UpdateRange, inside a
 * BeginUpdate/EndUpdate pair on the owning settings when an owner chain exists. Both parts are
 * XmlIgnore, so after deserialization or OnPSLoaded, UpdateAddressAndMask parses the text back
 * into them. Validation checks each part on its own, then checks that the pair builds a
 * netmask-format range.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using AddressRange = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRange;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists
{
    public class IPMaskRangeRecord : IPRecord
    {
        [XmlIgnore]
        public IPvxAddress StartIPAddress
        {
            get { return (IPvxAddress)Properties[ExtraPropertyNames.IPAddress].Value; }
            // The finally block makes EndUpdate run even when the store or UpdateRange throws, so
            // Begin and End stay paired; both test the same owner chain, so one is never called
            // without the other.
            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[ExtraPropertyNames.IPAddress].Value = value;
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
        public IPAddress NetMaskAddress
        {
            get
            {
                IPAddress address = IPAddress.None;
                // The mask is kept as text; if it does not parse, TryParse sets address to null,
                // so the getter returns null rather than IPAddress.None.
                IPAddress.TryParse(Convert.ToString(Properties[ExtraPropertyNames.NetMaskAddress].Value), out address);
                return address;
            }

            set
            {
                try
                {
                    if (Owner != null && Owner.Owner != null)
                    {
                        Owner.Owner.CapabilitySettings.BeginUpdate();
                    }

                    Properties[ExtraPropertyNames.NetMaskAddress].Value = value == null ? null : value.ToString();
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
            DefineProperty(ExtraPropertyNames.IPAddress, typeof(IPvxAddress), IPvxAddress.None, new Validator(ValidateStartAddress));
            DefineProperty(ExtraPropertyNames.NetMaskAddress, typeof(string), "255.255.255.0", new Validator(ValidateNetMaskAddress));
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();
            UpdateAddressAndMask();
        }

        /// <summary>
        /// Valid only when CreateIPAndMask builds a netmask-format range; a caught FormatException
        /// or ArgumentOutOfRangeException gives an invalid result carrying its message, and a range
        /// of any other format is invalid with no message.
        /// </summary>
        protected override ValidationResult ValidateAddress(PPEProperty property)
        {
            string msg = string.Empty;
            try
            {
                IPRange ip = AddressRange.CreateIPAndMask(StartIPAddress, NetMaskAddress);
                if (ip.RangeFormat == AddressRange.Format.Netmask)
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

        private ValidationResult ValidateStartAddress(PPEProperty property)
        {
            if (StartIPAddress != IPvxAddress.None)
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }

        private ValidationResult ValidateNetMaskAddress(PPEProperty property)
        {
            if (NetMaskAddress != null && !NetMaskAddress.Equals(IPAddress.None))
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }

        private void UpdateRange()
        {
            try
            {
                IPRange range = AddressRange.CreateIPAndMask(StartIPAddress, NetMaskAddress);
                if (range.RangeFormat == AddressRange.Format.Netmask)
                {
                    this.IPRange = range.ToString();
                    return;
                }
            }
            catch (FormatException ex) { }
            catch (ArgumentOutOfRangeException ex) { }

            this.IPRange = String.Format("{0}({1})", StartIPAddress, NetMaskAddress); 
            
        }

        public override void OnPSLoaded()
        {
            base.OnPSLoaded();
            UpdateAddressAndMask();
        }

        /// <summary>
        /// Only netmask-format text updates the parts; each assignment rewrites the text through
        /// its setter, so until the second one runs the text pairs the new start with the old mask.
        /// Unparseable or other-format text leaves the parts unchanged.
        /// </summary>
        public void UpdateAddressAndMask()
        {
            try
            {
                IPRange ip = AddressRange.Parse(this.IPRange);
                if (ip.RangeFormat == AddressRange.Format.Netmask)
                {
                    StartIPAddress = ip.LowerBound;
                    NetMaskAddress = new IPvxAddress(ip.Netmask);
                }
            }
            catch (FormatException ex) { }
            catch (ArgumentOutOfRangeException ex) { }
        }

        /// <summary>
        /// Keys into Properties, qualified with this type's full name so they differ from
        /// IPRangeRecord's keys.
        /// </summary>
        public static class ExtraPropertyNames
        {
            public const string IPAddress = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPMaskRangeRecord.IPAddress";
            public const string NetMaskAddress = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPMaskRangeRecord.NetMaskAddress";
        }
    }
}
