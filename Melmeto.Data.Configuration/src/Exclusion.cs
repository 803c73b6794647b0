using System.Collections.Generic;

namespace Melmeto.Data.Configuration
{
    public class Exclusion
    {
        private const string ExcludeKey = "value";

        [ReSharper.PublicAPI] 
        public string Value { get; set; }

        [ReSharper.PublicAPI] 
        public static Exclusion Deserialise(IDictionary<string, object> dictionary)
        {
            Exclusion exclusion = new Exclusion();

            foreach (string key in dictionary.Keys)
            {
                // The key is lowercased to match, and the lookup below uses the original
                // key, so a key such as "Value" is read as written.
                switch (key.ToLower())
                {
                    case ExcludeKey:
                        exclusion.Value = (string)dictionary[key];
                        break;
                }
            }

            return exclusion;
        }

        [ReSharper.PublicAPI] 
        public static IDictionary<string, object> Serialise(Exclusion exclusion)
        {
            var dictionary = new Dictionary<string, object>
			{
				{ ExcludeKey, exclusion.Value }
			};

            return dictionary;
        }
    }
}
