/*
 * Holds the settings for an Active Directory attribute condition on people: a filter, a display
 * name, editable attribute rows, an Advanced flag and a search container. All of these are kept in
 * the property bag, with defaults set in DefineProperties. Filter and Name carry validators.
 * ShowEditor opens a modal console form that is given this object as its Owner.
 */
using System;
using System.Data;
using System.Drawing;
using System.DirectoryServices;
using System.Windows.Forms;

using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Conditions.People.Attributes.UI;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.MailRules.Conditions.People.Attributes
{
	#region Mail Rule Attribute condition configuration

	[Serializable]
	public abstract class Configuration : MailRulesConditionConfiguration
	{
		public struct PropertyNames
		{
			public static readonly string Filter = "Connectors.MailRules.Conditions.People.Attribute.Filter";
			public static readonly string Name = "Connectors.MailRules.Conditions.People.Attribute.Name";
			public static readonly string AttributeRows = "Connectors.MailRules.Conditions.People.Attribute.AttributeRows";
			public static readonly string Advanced = "MailRules..Condition.People.Attribute.Advanced";
			public static readonly string Container = "Connectors.MailRules.Conditions.People.Attribute.Container";
		}

		#region Properties

		public LocalDirectoryEntry Container
		{
			get
			{
				// A stored value that is not a LocalDirectoryEntry reads back as null, as does the
				// default.
				return Properties[PropertyNames.Container].Value as 
					LocalDirectoryEntry;
			}
			set
			{
				Properties[PropertyNames.Container].Value = value;
			}
		}

		/// <summary>
		/// There is no setter; rows are changed through the collection that DefineProperties
		/// creates.
		/// </summary>
		public PPEObjectCollection<AttributeRow> AttributeRows
		{
			get
			{
				return Properties[PropertyNames.AttributeRows].Value as 
					PPEObjectCollection<AttributeRow>;
			}
		}

		public bool Advanced
		{
			get
			{
				// Unboxes directly, so the stored value has to be a bool; its default is false.
				return (bool)Properties[PropertyNames.Advanced].Value;
			}
			set
			{
				Properties[PropertyNames.Advanced].Value = value;
			}
		}

		public string Filter
		{
			get
			{
				return Properties[PropertyNames.Filter].Value as string;
			}
			set
			{
				Properties[PropertyNames.Filter].Value = value;
			}
		}

		public string Name
		{
			get
			{
				return Properties[PropertyNames.Name].Value as string;
			}
			set
			{
				Properties[PropertyNames.Name].Value = value;
			}
		}

		#endregion

		#region Condition Members

		/// <summary>
		/// Returns the dialog's result unchanged and copies nothing back itself; the form receives
		/// this configuration as its Owner.
		/// </summary>
		public override DialogResult ShowEditor(string id)
		{
			DialogResult result;
			using (WaitCursor waiting = new WaitCursor())
			{

				using (MelmetoConsoleForm<Configuration> attributeConfigForm = new MelmetoConsoleForm<Configuration>())
				{
					// An empty row list gets a blank Add row before the form opens. The row
					// stays in the list even if the dialog is cancelled.
					if (AttributeRows.Count == 0)
					{
						AttributeRows.Add(new AttributeRow(Sense.Add, "", "", ""));
					}
					using (WaitCursor waiting2 = new WaitCursor())
					{
						// The form opens at 665 by 536 and cannot be shrunk below that size.
						attributeConfigForm.Size = new Size(665, 536);
						attributeConfigForm.MinimumSize = new Size(665, 536);

						attributeConfigForm.Owner = this;
						AttributeConfigurationForm attributeedit = new AttributeConfigurationForm();
						attributeConfigForm.PagePanel = attributeedit;
						attributeConfigForm.StartPosition = FormStartPosition.CenterParent;
						attributeConfigForm.ShowInTaskbar = false;
						attributeConfigForm.MinimizeBox = false;
						attributeConfigForm.MaximizeBox = false;
						result = attributeConfigForm.ShowDialog();
					}
				}
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Runs after the base constructor and reads the AttributeRows property from Properties, so
		/// that property has to be present by then.
		/// </summary>
		public Configuration()
		{
			Properties[PropertyNames.AttributeRows].Paused = true;
		}
		/// <summary>
		/// Accepts any name, empty or not.
		/// </summary>
		public PolicyProcessingEngine.ValidationResult ValidateName(PPEProperty property)
		{
			if (String.IsNullOrEmpty(Name))
			{
				return property.CreateValidationResult(Validity.Valid);
			}
			return property.CreateValidationResult(Validity.Valid);
		}

		/// <summary>
		/// Every outcome is Valid. Text from the filter check is attached only when it is non-empty
		/// and Advanced is set, so with Advanced false it is not shown.
		/// </summary>
		public PolicyProcessingEngine.ValidationResult ValidateFilter(PPEProperty property)
		{
			string filterText = LocalDirectoryEntrySet.ValidateFilter(Filter);
			if (String.IsNullOrEmpty(filterText))
			{
				return property.CreateValidationResult(Validity.Valid);
			}
			if (Advanced)
			{
				return property.CreateValidationResult(Validity.Valid, filterText);
			}
			else
			{
				return property.CreateValidationResult(Validity.Valid);
			}
		}

		/// <summary>
		/// Container defaults to null and AttributeRows to a new empty collection; Filter and Name
		/// start empty and are checked by ValidateFilter and ValidateName.
		/// </summary>
		protected override void DefineProperties()
		{
			base.DefineProperties();

			base.DefineProperty(PropertyNames.Filter, typeof(string), "", new Validator(ValidateFilter));
			base.DefineProperty(PropertyNames.Name, typeof(string), "", new Validator(ValidateName));
			base.DefineProperty(PropertyNames.AttributeRows, typeof(PPEObjectCollection<AttributeRow>), new PPEObjectCollection<AttributeRow>());
			base.DefineProperty(PropertyNames.Advanced, typeof(bool), false);
			base.DefineProperty(PropertyNames.Container, typeof(LocalDirectoryEntry), null);
		}

	}
	#endregion
}
