using System.DirectoryServices;
using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine
{
}
