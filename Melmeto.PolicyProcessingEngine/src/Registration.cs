/*
 * Holds no state; the class has only an empty public constructor.
 */
using System.Xml.Serialization;
using Melmeto.Common.Extensions;

namespace Melmeto.PolicyProcessingEngine
{
    public class Registration
    {
        public Registration()
        { 
        }
    }
}
