using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine.Deployment;

namespace Melmeto.PolicyProcessingEngine
{
}
