using System.Net.Mail;
using Melmeto.PolicyProcessingEngine.UI;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
}
