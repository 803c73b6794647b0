using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
}
