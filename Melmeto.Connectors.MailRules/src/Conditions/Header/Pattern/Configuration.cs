/*
 * Header pattern configuration reuses the header text configuration unchanged, adding no members.
 */
using System.Windows.Forms;

using Melmeto.Common;
using Melmeto.Console;

using Melmeto.PolicyProcessingEngine;

using Melmeto.Connectors.MailRules.Conditions.Header.Text;

namespace Melmeto.Connectors.MailRules.Conditions.Header.Pattern
{
	public class Configuration : Text.Configuration
	{
	}
}
