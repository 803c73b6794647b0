/*
 * Builds a vCard address property from five named sub-properties (street, city, county, postcode
 * and country) that DefineProperties registers under string keys. GetAddressValues later looks
 * each one up by the same key through ResolveValue. Rendering appends one type parameter for each
 * flag set in AddressType. It then switches the writer to quoted-printable multiple mode and
 * writes seven positional components. The work-address subclass fixes the type to Work and Pref.
 * It also registers a hidden Office entry that fills the extended-address component.
 */
using System;
using System.Collections.Generic;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    public class vCardAddressProperty : vCardPropertyGroup
    {
        /// <summary>
        /// These keys are shared by DefineProperties and the ResolveValue calls in
        /// GetAddressValues, so a key renamed in one place but not the other loses that component.
        /// </summary>
        private const string nameStreet = "Street";
        private const string nameCity = "City";
        private const string nameState = "County";
        private const string namePostCode = "Postcode";
        private const string nameCountry = "Country";

        public vCardAddressProperty(
            string category,
            string displayName,
            string description,
            int sortOrder)
            : base(category, displayName, description, sortOrder, "ADR")
        {
        }

        /// <summary>
        /// Treated as a set of flags: GetAddressTypes tests every enum member against it bitwise
        /// rather than comparing for equality.
        /// </summary>
        public vCardAddressType AddressType { get; set; }

        private IEnumerable<vCardAddressType> GetAddressTypes()
        {
            // With Default no type parameters are written.
            if (AddressType != vCardAddressType.Default)
            {
                // Enum.GetValues returns members in ascending numeric order, so parameters come
                // out in that order however the flags were combined. The Default member itself is
                // never yielded, because anything ANDed with 0 is 0.
                vCardAddressType[] values = (vCardAddressType[])Enum.GetValues(typeof(vCardAddressType));

                foreach (vCardAddressType addressType in values)
                {
                    // Every enum member sharing a bit with AddressType is yielded, so Work | Pref
                    // gives WORK and PREF.
                    if ((addressType & AddressType) != vCardAddressType.Default)
                    {
                        yield return addressType;
                    }
                }
            }
        }

        protected override void DefineProperties(IDictionary<string, vCardPropertyBase> properties)
        {
            properties.Add(nameStreet, new vCardPartialProperty(
                Strings.vCardCategoryAddresses,
                Strings.vCardDisplayNameAddressStreet,
                Strings.vCardDescriptionAddressStreet, 1));

            properties.Add(nameCity, new vCardPartialProperty(
                Strings.vCardCategoryAddresses,
                Strings.vCardDisplayNameAddressCity,
                Strings.vCardDescriptionAddressCity, 2));

            properties.Add(nameState, new vCardPartialProperty(
                Strings.vCardCategoryAddresses,
                Strings.vCardDisplayNameAddressState,
                Strings.vCardDescriptionAddressState, 3));

            properties.Add(namePostCode, new vCardPartialProperty(
                Strings.vCardCategoryAddresses,
                Strings.vCardDisplayNameAddressPostcode,
                Strings.vCardDescriptionAddressPostcode, 4));

            properties.Add(nameCountry, new vCardPartialProperty(
                Strings.vCardCategoryAddresses,
                Strings.vCardDisplayNameAddressCountry,
                Strings.vCardDescriptionAddressCountry, 5));
        }

        protected IEnumerable<string> GetAddressValues(IvCardContext context)
        {
            // ADR components are positional, so all seven are always written, empty ones included:
            // post office box (always empty), extended address, street, city, county, postcode,
            // country. Reordering them shifts fields into the wrong slots.
            yield return string.Empty;
            yield return GetExtendedAddressValue(context);
            yield return ResolveValue(nameStreet, context);
            yield return ResolveValue(nameCity, context);
            yield return ResolveValue(nameState, context);
            yield return ResolveValue(namePostCode, context);
            yield return ResolveValue(nameCountry, context);
        }

        /// <summary>
        /// Supplies the second ADR component. It is empty here, and subclasses override it to fill
        /// that slot from their own sub-property.
        /// </summary>
        protected virtual string GetExtendedAddressValue(IvCardContext context)
        {
            return string.Empty;
        }

        protected override void RendervCardProperty(IvCardContext context)
        {
            // The type parameters are written after the base call and before any value, while the
            // writer is still in its property state; later in that state the writer joins each
            // parameter with ';'.
            base.RendervCardProperty(context);

            foreach (vCardAddressType addressType in GetAddressTypes())
            {
                // Each type becomes an ADR parameter, e.g. ADR;WORK;PREF.
                context.Writer.WriteProperty(addressType.ToString().ToUpperInvariant());
            }
        }

        protected override void RendervCardValue(IvCardContext context)
        {
            // This must run before the first value, since it writes ENCODING=QUOTED-PRINTABLE as
            // an ADR parameter. Multiple joins values with ';' and escapes ';' and '\' inside
            // each.
            context.Writer.SetValueWriteMode(
                vCardWriterValueWriteMode.QuotedPrintable |
                vCardWriterValueWriteMode.Multiple);

            // Empty components still produce their ';' separators. Example: with only the city
            // set, the value part is ":;;;X;;;", which puts X in the fourth slot.
            foreach (string value in GetAddressValues(context))
            {
                context.Writer.WriteValue(value);
            }
        }
    }

    [Serializable]
    public sealed class vCardWorkAddressProperty : vCardAddressProperty
    {
        public vCardWorkAddressProperty(
            string category,
            string displayName,
            string description,
            int sortOrder) : base(category, displayName, description, sortOrder)
        {
            // Fixed by the constructor, so this property writes ADR;WORK;PREF unless a caller
            // later changes the public AddressType setter.
            AddressType = vCardAddressType.Work | vCardAddressType.Pref;
        }

        protected override void DefineProperties(IDictionary<string, vCardPropertyBase> properties)
        {
            // Office has no ADR component of its own; its value fills the extended-address slot
            // through GetExtendedAddressValue.
            properties.Add(WorkAddressProperties.Office, new vCardHiddenProperty(
                Strings.vCardCategoryAddresses,
                1, WorkAddressProperties.Office));

            // Office is added before the five base entries, and dictionary Add throws on a
            // duplicate key, so Office must never reuse one of the base names.
            base.DefineProperties(properties);
        }

        protected override string GetExtendedAddressValue(IvCardContext context)
        {
            // Reads the hidden Office entry by its key, so the extended-address slot carries that
            // value while street and the rest keep their usual positions.
            return ResolveValue(WorkAddressProperties.Office, context);
        }

        public static class WorkAddressProperties
        {
            /// <summary>
            /// Public so code outside this class can refer to the Office entry by the same key this
            /// class registers.
            /// </summary>
            public const string Office = "Office";
        }
    }
}
