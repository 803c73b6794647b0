// Stands in for the alternate data source query (ADSQuery) of the module absent from the slice:
// no alternate data source is configured here, so it lists no fields and finds no values.
using System.Reflection;

namespace Melmeto.Data.AlternateDataSource
{
    public class ADSQuery
    {
        /// <summary>The fields the data source offers: none, as no data source is configured.</summary>
        public PropertyInfo[] GetPropertyInfo()
        {
            return new PropertyInfo[0];
        }

        /// <summary>The value of a field for the user with the given address: none without a data source.</summary>
        public object GetObject(string propertyKey, string smtpAddress)
        {
            return null;
        }
    }
}
