/*
 * Configures a condition that a correspondent is one of a chosen set of users, adding an entity
 * name to the users set and editor inherited from the users base configuration. ToString and
 * ToMiniMarkup both branch on whether the set is empty, showing a placeholder phrase when it is
 * and the member list otherwise. In the mini-markup the phrase or list sits inside an anchor whose
 * name BuildContextId forms from the entity name and the Users property name.
 */
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People.Users;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Users
{
	public class CorrespondentUsersConditionConfiguration : Configuration , ICorrespondentConditionConfiguration
	{
		#region Property Names
		public static class PropertyNames
		{
			public const string EntityName = "Connectors.MailRules.Conditions.Correspondent.Users.EntityName";
		}
		#endregion

		#region DefineProperties
		protected override void DefineProperties()
		{
			base.DefineProperties();
			DefineProperty( PropertyNames.EntityName , typeof( string ) , string.Empty );
		}
		#endregion

		public override string ToMiniMarkup()
		{
			StringBuilder buffer = new StringBuilder();

			if( this.Users.IsEmptySet )
			{
				buffer.AppendFormat("Correspondent {0} is a <a Name=\"{1}\">specific user</a>" , this.EntityName , this.BuildContextId(EntityName, Configuration.PropertyNames.Users));
			}
			else
			{
				buffer.AppendFormat("Correspondent {0} is one of the following users: <a Name=\"{1}\">" , this.EntityName , this.BuildContextId(EntityName, Configuration.PropertyNames.Users));

				string members = LocalDirectoryEntryPresentation.SetToString(this.Users);
				// The list is escaped with ReplaceMarkup because it lands inside the anchor;
				// ToString below appends it unescaped between quotes.
				members = ConditionConfiguration.ReplaceMarkup(members);
				buffer.Append(members);
				
				buffer.Append( "</a>" );
			}

			return buffer.ToString();
		}

		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();

			if( this.Users.IsEmptySet )
				buffer.AppendFormat( "Correspondent {0} is a specific user" , this.EntityName );
			else
			{
				buffer.AppendFormat("Correspondent {0} is one of the following users: '" , this.EntityName);
				buffer.Append( LocalDirectoryEntryPresentation.SetToString( this.Users ) );
				buffer.Append( "'" );
			}

			return buffer.ToString();
		}

		#region Properties
		#region EntityName
		public string EntityName
		{
			get
			{
				return (string)Properties[PropertyNames.EntityName].Value;
			}
			set
			{
				Properties[PropertyNames.EntityName].Value = value;
			}
		}
		#endregion
		#endregion
	}
}
