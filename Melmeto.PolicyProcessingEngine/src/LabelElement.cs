/*
 * Marker steps with no data that bound the start and end of an evaluation trace.
 */
namespace Melmeto.PolicyProcessingEngine
{
    public class StartElement : PipelineElement
    {

        public StartElement()
        {
        }
    }


    public class EndElement : PipelineElement
    {
        public EndElement()
        {
        }
    }
}
