/*
 * Holds one attribute comparison as a plain data row: a Sense, a directory field name, a
 * comparator and an operand, each readable and writable.
 */
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Attributes
{
    public class AttributeRow
    {
        private Sense _sense;
        private string _adField;
        private string _comparator;
        private string _operand;

        /// <summary>
        /// Leaves all three strings null and Sense at its default. The edit panel seeds its rows
        /// with empty strings through the other constructor instead.
        /// </summary>
        public AttributeRow()
        {
        }

        public AttributeRow(Sense sense, string adField, string comparator, string operand)
        {
            _sense = sense;
            _adField = adField;
            _comparator = comparator;
            _operand = operand;
        }

        public Sense Sense
        {
            get { return _sense; }
            set { _sense = value; }
        }

        public string ADField
        {
            get { return _adField; }
            set { _adField = value; }
        }

        public string Comparator
        {
            get { return _comparator; }
            set { _comparator = value; }
        }

        public string Operand
        {
            get { return _operand; }
            set { _operand = value; }
        }
    }
}
