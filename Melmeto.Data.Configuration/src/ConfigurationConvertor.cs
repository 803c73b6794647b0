/*
 * Lets JavaScriptSerializer build a Configuration. Once registered as a converter, it receives the
 * top-level JSON object as a dictionary and hands it to Configuration.Deserialise. On output it
 * fills a new dictionary through Configuration.Serialise.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Melmeto.Data.Configuration
{
    public class ConfigurationConvertor : JavaScriptConverter
    {
        [ReSharper.PublicAPI]
        public override IEnumerable<Type> SupportedTypes => new List<Type>(new[] { typeof(Configuration) });

        [ReSharper.PublicAPI]
        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            // Any type other than Configuration yields null rather than a partial object.
            if (type != typeof(Configuration))
                return null;

            return Configuration.Deserialise(dictionary);
        }

        [ReSharper.PublicAPI]
        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            var dictionary = new Dictionary<string, object>();
            Configuration.Serialise((Configuration)obj, dictionary);

            return dictionary;
        }
    }
}
