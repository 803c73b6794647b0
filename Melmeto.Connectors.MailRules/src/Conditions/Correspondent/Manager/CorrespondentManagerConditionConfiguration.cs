/*
 * Describes a condition that a correspondent's manager is in a chosen set of directory entries. It
 * stores the correspondent's entity name alongside the managers set inherited from the manager
 * base configuration. Both text renderings branch on whether that set is empty. The mini-markup
 * version wraps the managed-by part in an anchor whose name comes from BuildContextId, so the
 * editor can be opened from that link.
 */
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People.Manager;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Manager
{
	public class CorrespondentManagerConditionConfiguration : Configuration, ICorrespondentConditionConfiguration
	{
		public static class PropertyNames
		{
			public const string EntityName = "Connectors.MailRules.Conditions.Correspondent.Manager.EntityName";
		}

		protected override void DefineProperties()
		{
			base.DefineProperties();
			// The entity name starts as an empty string until something assigns it.
			DefineProperty( PropertyNames.EntityName, typeof( string ), string.Empty );
		}

		protected override int Depth
		{
			get { return 1; }
		}

		public override string ToMiniMarkup()
		{
			StringBuilder buffer = new StringBuilder();

			if( this.Managers.IsEmptySet )
			{
				buffer.AppendFormat("Correspondent {0} is managed by <a Name=\"{1}\">someone</a>" , this.EntityName , this.BuildContextId(EntityName, Configuration.PropertyNames.Managers));
			}
			else
			{
				buffer.AppendFormat("Correspondent {0} is managed by one of the following: <a Name=\"{1}\">" , this.EntityName , this.BuildContextId(EntityName, Configuration.PropertyNames.Managers));

				string members = LocalDirectoryEntryPresentation.SetToString(this.Managers);
				// Member names pass through ReplaceMarkup here because they are placed inside the
				// anchor; ToString appends the same list unescaped between quotes.
				members = ConditionConfiguration.ReplaceMarkup(members);
				buffer.Append(members);
				
				buffer.Append( "</a>" );
			}

			return buffer.ToString();
		}

		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();

			if( this.Managers.IsEmptySet )
				buffer.AppendFormat( "Correspondent {0} is managed by someone" , this.EntityName );
			else
			{
				buffer.AppendFormat( "Correspondent {0} is managed by one of the following: '" , this.EntityName );
				buffer.Append( LocalDirectoryEntryPresentation.SetToString( this.Managers ) );
				buffer.Append( "'" );
			}

			return buffer.ToString();
		}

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
	}
}
