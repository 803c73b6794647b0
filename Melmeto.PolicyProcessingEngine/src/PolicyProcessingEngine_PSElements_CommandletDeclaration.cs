using Melmeto.PolicyProcessingEngine.PSElements.NCInterfaces;

namespace Melmeto.PolicyProcessingEngine
{
}
