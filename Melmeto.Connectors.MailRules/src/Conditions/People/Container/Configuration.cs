/*
 * Holds the set of directory containers for a people container condition; the set is edited
 * through a multi-select OU picker and must not be empty. A display name for the set is built
 * lazily into _containerName. A handler hooked to the Containers property's change event empties
 * that name, so it is rebuilt on the next read.
 */
using System;
using System.DirectoryServices;
using System.Windows.Forms;

using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.MailRules.Conditions.People.Container
{
	#region Mail Rule Container condition configuration

	[Serializable]
	public abstract class Configuration : MailRulesConditionConfiguration
	{
		#region Constructors and Destructors
		protected Configuration() : base()
		{
	   
		}


		#endregion

		public struct PropertyNames
		{
			public static readonly string Containers = "Connectors.MailRules.Conditions.People.Container";
		}

		#region Properties

		public LocalDirectoryEntrySet Containers
		{
			get
			{
				return Properties[PropertyNames.Containers].Value as 
					LocalDirectoryEntrySet;
			}
			set
			{
				Properties[PropertyNames.Containers].Value = value;
			}
		}

		#endregion
		#region Condition Members

		public override DialogResult ShowEditor(string id)
		{
			using (OUPickerForm form = new OUPickerForm())
			{
				using (WaitCursor waiting = new WaitCursor())
				{
					form.StartPosition = FormStartPosition.CenterParent;
					form.MultiSelect = true;
					// The picker opens with the current set selected; Containers is replaced only
					// on OK, and every other result returns Cancel.
					form.SelectedDirectoryEntries = Containers;
					if (form.ShowDialog() == DialogResult.OK)
					{
						Containers = form.SelectedDirectoryEntries;
						return DialogResult.OK;
					}
					else
					{
						return DialogResult.Cancel;
					}
				}
			}


		}

		#endregion

		private string _containerName = string.Empty;

		protected override void DefineProperties()
		{
			base.DefineProperties();

			base.DefineProperty(PropertyNames.Containers, typeof(LocalDirectoryEntrySet), new LocalDirectoryEntrySet(), new Validator(ValidateContainer));
			// Hooked right after the property is defined, so changes the property reports empty
			// the cached name.
			Properties[PropertyNames.Containers].PPEPropertyChanged +=
				new PPEProperty.PPEPropertyChangedHandler(Configuration_PPEPropertyChanged);
		}

		void Configuration_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
		{
			_containerName = string.Empty;
		}
		protected string ContainerName
		{
			get
			{
				// An empty result from SetToString leaves the cache empty, so it is computed again
				// on each read.
				if (string.IsNullOrEmpty(_containerName))
				{
					_containerName = LocalDirectoryEntryPresentation.SetToString(Containers); 
				}
				return _containerName;   
			}
		}
		public ValidationResult ValidateContainer(PPEProperty property)
		{
			// An empty set fails validation, while any set with entries passes.
			if (Containers.IsEmptySet)
			{
				return property.CreateValidationResult(Validity.Invalid);
			}
			return property.CreateValidationResult(Validity.Valid);
		}

	}
	#endregion
}
