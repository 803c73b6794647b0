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
                // The key is lowercased to match, but the lookup below uses the lowercase
                // constant. A key such as "Value" therefore matches here and then throws
                // KeyNotFoundException on lookup.
                switch (key.ToLower())
                {
                    case ExcludeKey:
                        exclusion.Value = (string)dictionary[ExcludeKey];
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
