/*
 * Blob property whose Value never holds data: reading it always gives null, and assigning it only
 * checks that the object is a Stream, throwing InvalidOperationException otherwise.
 */
using System;
using System.IO;

namespace Melmeto.PolicyProcessingEngine
{
    public class PPEBlobProperty : PPEProperty
    {
        /// <summary>
        /// The base receives string as the value type and no strong validator.
        /// </summary>
        public PPEBlobProperty(String name, String defaultValue, Validator validator)
            : base(name, typeof(string), defaultValue, validator)
        {
        }

        public override object Value
        {
            get
            {
                return null;
            }
            set
            {
                if (!(value is Stream))
                    throw new InvalidOperationException("Blobs must be stream types");
            }
        }
    }
}
