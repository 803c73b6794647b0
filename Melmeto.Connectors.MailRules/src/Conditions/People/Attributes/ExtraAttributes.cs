using System.Collections.Generic;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.MailRules.Conditions.People.Attributes
{
    public class ExtraAttributes
    {
         /// <summary>
        /// The additional attribute query properties.
        /// </summary>
        private List<AttributeQueryProperty> _storedProperties = new List<AttributeQueryProperty>();

        /// <summary>
        /// Initializes a new instance of the ExtraAttributes class.
        /// </summary>
        public ExtraAttributes()
        {
        }

        /// <summary>
        /// Returns the same list on every call, never null; callers add to and remove from it
        /// directly.
        /// </summary>
        public List<AttributeQueryProperty> QueryProperties
        {
            get
            {
                return _storedProperties;
            }
        }     

    }
}
