/*
 * Base configuration for user-list conditions: holds the set of chosen directory entries and
 * reports the property invalid while the set is empty. It lets the user edit the set through a
 * directory picker filtered to mail users. Subclasses add their own entity name and rendering.
 */
using Melmeto.Common.UI;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using DialogResult=System.Windows.Forms.DialogResult;
using Melmeto.Common;


namespace Melmeto.Connectors.MailRules.Conditions.People.Users
{
	public abstract class Configuration : MailRulesConditionConfiguration
	{
		#region Property Names
		public struct PropertyNames
		{
			public static string Users = "Connectors.MailRules.Conditions.People.Users.Users";
		}
		#endregion

		#region DefineProperties
		protected override void DefineProperties()
		{
			base.DefineProperties();
			// Starts from a new empty set, so validation fails until at least one user is
			// selected.
			DefineProperty(PropertyNames.Users, typeof(LocalDirectoryEntrySet), new LocalDirectoryEntrySet(), ValidateUsers);
		}
		#endregion

		/// <summary>
		/// False in this class; subclasses may override it.
		/// </summary>
		protected virtual bool AllowGroups
		{
			get { return false; }
		}

		#region Validation
		public ValidationResult ValidateUsers(PPEProperty property)
		{
			if (Users.IsEmptySet)
				return property.CreateValidationResult(Validity.Invalid);
			else
				return property.CreateValidationResult(Validity.Valid);
		}
		#endregion

		#region Properties
		#region Users
		public LocalDirectoryEntrySet Users
		{
			get
			{
				return Properties[ PropertyNames.Users ].Value as LocalDirectoryEntrySet;
			}
			set
			{
				Properties[PropertyNames.Users].Value = value;
			}
		}
		#endregion

		#region Empty
		private bool Empty
		{
			get
			{
				return Users.Count == 0;
			}
		}
		#endregion
		#endregion

		#region ShowEditor
		public override System.Windows.Forms.DialogResult ShowEditor( string id )
		{
			using( DirectoryEntrySetEditor editor = new DirectoryEntrySetEditor() )
			using( new WaitCursor() )
			{
				// Existing users are copied into the editor's own set, and Users takes that set
				// only on OK, so cancelling keeps the stored users; the id is ignored.
				foreach( LocalDirectoryEntry user in Users )
					editor.DirectoryEntrySet.Add(user);
				
				editor.Text = "Select user(s)";
				editor.SearchType = "Mail User:";
				editor.Filter = Melmeto.DirectoryServices.StandardQueries.MailRulesUser;
				editor.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

				if( editor.ShowDialog() == System.Windows.Forms.DialogResult.OK )
				{
					Users = editor.DirectoryEntrySet;
					return DialogResult.OK;
				}
				return DialogResult.Cancel;
			}
		}
	}
	#endregion
}
