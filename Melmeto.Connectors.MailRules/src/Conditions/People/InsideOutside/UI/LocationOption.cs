/*
 * Pairs a display text with an arbitrary data object: ToString returns only the text, so a list
 * control shows that text, and Data returns the object.
 */
namespace Melmeto.Connectors.MailRules.Conditions.People.InsideOutside.UI
{
   internal class LocationOption
    {
        private string _text;
        private object _data;

        public LocationOption(string text, object data)
        {
            _text = text;
            _data = data;
        }

        public override string ToString()
        {
            return _text;
        }

        public object Data
        {
            get
            {
                return _data;
            }
        }
    }
}
