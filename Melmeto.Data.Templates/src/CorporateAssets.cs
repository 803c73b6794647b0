using System;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// The company's own details and fonts that a designer hands to the components it lays out
    /// (ICanHandleCorporateAssets.ImportAssets): address and numbers for the sample values, the
    /// strapline, and the default and disclaimer fonts merged into the components' styles.
    /// </summary>
    [Serializable]
    public class CorporateAssets : ICloneable
    {
        /// <summary>The names of the asset properties a text block can be linked to.</summary>
        public static class PropertyNames
        {
            public const string RegisteredNumber = "RegisteredNumber";
            public const string RegisteredAddress = "RegisteredAddress";
        }

        private FragmentStyle _defaultFont = new FragmentStyle();
        private FragmentStyle _disclaimerFont = new FragmentStyle();

        public string CompanyName { get; set; }

        public string StreetAddress { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        public string Country { get; set; }

        public string Telephone { get; set; }

        public string Fax { get; set; }

        public string WebAddress { get; set; }

        public string Strapline { get; set; }

        public string RegisteredNumber { get; set; }

        public string RegisteredAddress { get; set; }

        public FragmentStyle DefaultFont
        {
            get { return _defaultFont; }
            set { _defaultFont = value; }
        }

        public FragmentStyle DisclaimerFont
        {
            get { return _disclaimerFont; }
            set { _disclaimerFont = value; }
        }

        /// <summary>The value of the asset property of the given name (one of PropertyNames); null when there is none.</summary>
        public string GetValue(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                return null;
            System.Reflection.PropertyInfo property = typeof(CorporateAssets).GetProperty(propertyName);
            if (property == null || property.PropertyType != typeof(string))
                return null;
            return (string)property.GetValue(this, null);
        }

        public object Clone()
        {
            CorporateAssets other = (CorporateAssets)MemberwiseClone();
            other._defaultFont = CloneStyle(_defaultFont);
            other._disclaimerFont = CloneStyle(_disclaimerFont);
            return other;
        }

        private static FragmentStyle CloneStyle(FragmentStyle style)
        {
            ICloneable cloneable = style as ICloneable;
            return cloneable == null ? style : (FragmentStyle)cloneable.Clone();
        }
    }
}
