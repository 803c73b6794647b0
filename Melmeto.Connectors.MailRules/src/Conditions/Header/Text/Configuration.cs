/*
 * Stores the header-text condition as a logic setting, an ignore-case flag and a collection of
 * header rows. These live in the property bag set up by DefineProperties and are read through
 * typed properties. ToString and ToMiniMarkup join the rows' own descriptions with the logic word,
 * using a line break for text and <br/> for markup. ValidateHeaders lets each row validate itself
 * and reports the most severe result. ShowEditor opens a fixed-size modal dialog holding the
 * header edit panel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Console;

using Melmeto.PolicyProcessingEngine;

using Melmeto.Connectors.MailRules.Conditions.Header.UI;

namespace Melmeto.Connectors.MailRules.Conditions.Header.Text
{
	public class Configuration : MailRulesConditionConfiguration
	{
		public struct PropertyNames
		{
			public static readonly string Logic = "Connectors.MailRules.Conditions.Header.Text.Logic";
			public static readonly string Headers = "Connectors.MailRules.Conditions.Header.Text.Headers";
			public static readonly string IgnoreCase = "Connectors.MailRules.Conditions.Header.Text.IgnoreCase";
		}

		public override string ToString()
		{
			// An empty list gets a generic description instead of an empty string.
			if (Headers.Count == 0)
			{
				return "One or more message headers contains specific words or character sequences";
			}

			StringBuilder result = new StringBuilder();

			// Separator example: two rows with Logic.Or give the first row, then " or" and a
			// newline, then the second row; a logic value other than And or Or joins rows with ",
			// ".
			string list = (Logic == Logic.And ?
				string.Format("{0}and{1}", " ", Environment.NewLine) :
				(Logic == Logic.Or ? string.Format("{0}or{1}", " ", Environment.NewLine) : ", "));

			for (int i = 0; i < Headers.Count; i++)
			{
				result.Append(Headers[i].ToString());

				if (i < Headers.Count - 1)
				{
					result.Append(list);
				}
			}

			return result.ToString();
		}

		public override string ToMiniMarkup()
		{
			if (Headers.Count == 0)
			{
				return "One or more <a Name=\"Header\">message headers</a> contains specific <a Name=\"Header\">words or character sequences</a>";
			}

			StringBuilder result = new StringBuilder();

            // Same joining as ToString, with <br/> in place of the newline.
            string list = (Logic == Logic.And ?
                string.Format("{0}and{1}", " ", "<br/>") :
                (Logic == Logic.Or ? string.Format("{0}or{1}", " ", "<br/>") : ", "));

			for (int i = 0; i < Headers.Count; i++)
			{
				result.Append(Headers[i].ToMiniMarkup());

				if (i < Headers.Count - 1)
				{
					result.Append(list);
				}
			}

			return result.ToString();
		}

		protected override void DefineProperties()
		{
			// Defaults are Or logic, case ignored and an empty header list; the list is checked by
			// ValidateHeaders.
			DefineProperty(PropertyNames.Logic, typeof(Logic), Logic.Or);
			DefineProperty(PropertyNames.IgnoreCase, typeof(bool), true);
			DefineProperty(PropertyNames.Headers, typeof(PPEObjectCollection<HeaderConditionItem>),
				new PPEObjectCollection<HeaderConditionItem>(), ValidateHeaders);

			base.DefineProperties();
		}

		public ValidationResult ValidateHeaders(PPEProperty property)
		{
			// An empty list is Invalid, so at least one row is required.
			if (Headers.Count > 0)
			{
				// All rows write their results into one dictionary keyed by property.
				Dictionary<PPEProperty, ValidationResult> results = new Dictionary<PPEProperty, ValidationResult>();
				foreach (HeaderConditionItem item in Headers)
				{
					item.Validate(results);
				}

				// Invalid outranks Warn: the first Invalid found is returned before any Warn is
				// looked at, and Valid is returned only when neither appears.
				foreach (ValidationResult result in results.Values)
				{
					if (result.Validity == Validity.Invalid)
					{
						return result;
					}
				}

				foreach (ValidationResult result in results.Values)
				{
					if (result.Validity == Validity.Warn)
					{
						return result;
					}
				}

				return property.CreateValidationResult(Validity.Valid);
			}

			return property.CreateValidationResult(Validity.Invalid);
		}

		public PPEObjectCollection<HeaderConditionItem> Headers
		{
			get
			{
				return Properties[PropertyNames.Headers].Value as PPEObjectCollection<HeaderConditionItem>;
			}

			set
			{
				Properties[PropertyNames.Headers].Value = value;
			}
		}

		public Logic Logic
		{
			get
			{
				return (Logic)Properties[Configuration.PropertyNames.Logic].Value;
			}

			set
			{
				Properties[Configuration.PropertyNames.Logic].Value = value;
			}
		}

		public bool IgnoreCase
		{
			get
			{
				return (bool)Properties[Configuration.PropertyNames.IgnoreCase].Value;
			}

			set
			{
				Properties[Configuration.PropertyNames.IgnoreCase].Value = value;
			}
		}

		public override DialogResult ShowEditor(string id)
		{
			using(WaitCursor cursor = new WaitCursor())
			{
				using (MelmetoConsoleForm<Configuration> dialog = new MelmetoConsoleForm<Configuration>())
				{
					dialog.Owner = this;

					HeaderConditionEditPanel panel = new HeaderConditionEditPanel();
					dialog.Text = panel.TabCaption;
					dialog.Width = 680;
					dialog.Height = 420;
					dialog.PagePanel = panel;
					dialog.StartPosition = FormStartPosition.CenterParent;

					dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
					dialog.SizeGripStyle = SizeGripStyle.Hide;
					dialog.MaximizeBox = dialog.MinimizeBox = dialog.ShowInTaskbar = false;

					// Any dialog result other than OK is reported as Cancel.
					return (dialog.ShowDialog() == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel);
				}
			}
		}
	}
}
