/*
 * Describes the condition that matches every message. It displays as "All Messages", offers no
 * edit panel (reading EditPanel throws NotSupportedException), and supplies a two-sentence
 * warning, split by a blank line, that a policy with no selected condition applies to all
 * messages.
 */
using System;
using System.Windows.Forms;

using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.AllMail
{
	public class Configuration : ConditionConfiguration, IUniversalConditionConfiguration
	{
		public override string ToString()
		{
			return "All Messages";
		}

		public override Control EditPanel
		{
			get { throw new NotSupportedException(); }
		}

		public string NoConditionWarning
		{
			get
			{
				return string.Format("You must select one or more conditions from the list below to describe when your policy applies.{0}{0}If you do not select a condition then this policy will apply to all Messages.", Environment.NewLine);
			}
		}
	}
}
