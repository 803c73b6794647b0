/*
 * Holds a list of AttributeQueryProperty items. The list is created once per instance and handed
 * out by reference, so callers change it directly.
 */
using System.Collections.Generic;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Attributes
{
    public class ExtraAttributes
    {
        private List<AttributeQueryProperty> _storedProperties = new List<AttributeQueryProperty>();

        public ExtraAttributes()
        {
        }

        public List<AttributeQueryProperty> QueryProperties
        {
            get { return _storedProperties; }
        }
    }
}
