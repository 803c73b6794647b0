/*
 * Base configuration for manager conditions: holds a set of directory entries chosen as managers
 * and marks the property invalid while that set is empty. It lets the user edit the set through a
 * directory picker. Subclasses such as the correspondent manager configuration add an entity name
 * and their own text.
 */
using Melmeto.Common.UI;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using DialogResult = System.Windows.Forms.DialogResult;
using Melmeto.Common;


namespace Melmeto.Connectors.MailRules.Conditions.People.Manager
{
	public abstract class Configuration : MailRulesConditionConfiguration
	{
		#region Property Names
		public struct PropertyNames
		{
			public static string Managers = "Connectors.MailRules.Conditions.People.Users.Managers";
		}
		#endregion

		#region DefineProperties
		protected override void DefineProperties()
		{
			base.DefineProperties();
			// The default is a new empty set, so a freshly created condition fails
			// ValidateManagers until at least one manager is picked.
			DefineProperty( PropertyNames.Managers , typeof( LocalDirectoryEntrySet ) , new LocalDirectoryEntrySet() , new Validator( ValidateManagers ) );
		}
		#endregion

		#region Validation
		public ValidationResult ValidateManagers( PPEProperty property )
		{
			if( Managers.IsEmptySet )
				return property.CreateValidationResult( Validity.Invalid );
			else
				return property.CreateValidationResult( Validity.Valid );
		}
		#endregion

		#region Properties
		public Melmeto.DirectoryServices.LocalDirectoryEntrySet Managers
		{
			get
			{
				return Properties[ PropertyNames.Managers ].Value as LocalDirectoryEntrySet;
			}
			set
			{
				Properties[ PropertyNames.Managers ].Value = value;
			}
		}
		#endregion

		#region ShowEditor
		public override System.Windows.Forms.DialogResult ShowEditor( string id )
		{
			using( DirectoryEntrySetEditor editor = new DirectoryEntrySetEditor() )
			using( new WaitCursor() )
			{
				// The picker starts with a copy of the current entries; Managers is replaced by
				// the editor's set only on OK, and the id argument is not consulted.
				foreach( LocalDirectoryEntry user in Managers )
					editor.DirectoryEntrySet.Add(user);
				
				editor.Text = "Select manager(s)";
				editor.SearchType = "Manager:";
				editor.Filter = Melmeto.DirectoryServices.StandardQueries.SignatureManagerUser;
				editor.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

				if( editor.ShowDialog() == System.Windows.Forms.DialogResult.OK )
				{
					Managers = editor.DirectoryEntrySet;
					return DialogResult.OK;
				}
				return DialogResult.Cancel;
			}
		}
	}
	#endregion
}
