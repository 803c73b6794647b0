using System.Windows.Forms;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
}
