using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine.Reporting
{
}
