/*
 * Finds the governing To configuration, either the one given or its parent's, and turns its
 * address type into the To, Cc or To/Cc label used in condition text. It also edits that address
 * type through a dialog. On OK the edit is written back, and a change is raised on the To
 * configuration and on each child condition's configuration, so child text built from the label
 * can refresh.
 */
using System;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside.UI;

namespace Melmeto.Connectors.MailRules.Conditions.To
{
	class ToHelper
	{
		#region  STATIC METHODS

		/// <summary>
		/// A nested condition takes its address type from its parent, so a child's label follows
		/// the parent. If neither the configuration nor its parent's is of the To type, this
		/// throws.
		/// </summary>
		static Configuration GetToConfiguration( MailRulesConditionConfiguration configuration ) {
			if ( configuration is Configuration ) {
				return configuration as Configuration;
			}
			if ( configuration.Condition.Parent != null && configuration.Condition.Parent.Configuration is Configuration ) {
				return configuration.Condition.Parent.Configuration as Configuration;
			}
			throw new NotImplementedException( "Unhandled To condition structure" );
		}

		internal static string GetLabel( MailRulesConditionConfiguration configuration ) {
			Configuration toConfiguration = GetToConfiguration( configuration );

			if ( toConfiguration.AddressType == AddressType.Cc ) {
				return "Cc";
			}
			if (toConfiguration.AddressType == AddressType.To) {
				return "To";
			}
			// Every other value, including ToOrCc, falls back to the combined label.
			return "To/Cc";
		}

		#endregion

		#region PROPERTIES

		/// <summary>
		/// This is the anchor name placed in mini markup, and it is the id that each ShowEditor
		/// override routes here.
		/// </summary>
		internal static String EditId { get { return "AddressType"; } }

		#endregion

		#region METHODS

		internal static DialogResult ShowEditor( MailRulesConditionConfiguration configuration ) {
			using ( EditLocationForm form = new EditLocationForm() ) {
				var toConfiguration = GetToConfiguration( configuration );

				form.AddOption( "Message is To someone", AddressType.To );
				form.AddOption( "Message is Cc someone", AddressType.Cc );
				form.AddOption( "Message is To or Cc someone", AddressType.ToOrCc );
				form.Text = "To/Cc";
				form.lblSenderLocation.Text = "Recipient type";
				form.SelectedItem = toConfiguration.AddressType;
				form.StartPosition = FormStartPosition.CenterParent;

				using ( new WaitCursor() ) {
					if ( form.ShowDialog() == DialogResult.OK ) {
						toConfiguration.AddressType = (AddressType)form.SelectedItem;
						toConfiguration.FireObjectChange();

						// Cascade the update to the children
						foreach ( Condition child in toConfiguration.Condition.ConditionList ) {
							( child.Configuration as MailRulesConditionConfiguration ).FireObjectChange();
						}
						return DialogResult.OK;
					}
					return DialogResult.Cancel;
				}
			}
		}

		#endregion
	}
}
