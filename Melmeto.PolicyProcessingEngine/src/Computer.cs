/*
 * Declares an empty Processor type and a Computer object that defines no properties of its own.
 */
namespace Melmeto.PolicyProcessingEngine
{
    public class Processor
    {
        
    }

    public class Computer : PPEObject
    {
        protected override void DefineProperties()
        {
   
        }
    }         

}
