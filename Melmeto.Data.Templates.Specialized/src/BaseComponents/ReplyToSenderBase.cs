/*
 * Defines the abstract reply link that a personal block can embed: a hyperlink whose target is a
 * mailto address built from a sender field. A subclass names the data type and its email and
 * display-name properties. The full constructor reads these to build the link target, the visible
 * text and the hover title. The copy constructor and CopyFrom leave those parts to the hyperlink
 * base.
 */
using System;
using System.Drawing;

using Melmeto.Data.Templates;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
	[Serializable]
	[System.Xml.Serialization.XmlRoot("ReplyToSenderBase2")]
	[System.Xml.Serialization.XmlType("ReplyToSenderBase2")]
	public abstract class ReplyToSenderBase : Templates.Components.Hyperlink, ICopy<ReplyToSenderBase>
	{
		#region Construction and finalization

		public ReplyToSenderBase()
		{
			DisplayName = TheDefaultDisplayName;
		}

		/// <summary>
		/// This constructor calls the subclass overrides of TheDefaultDisplayName, ImprintType and
		/// the property names before the subclass constructor has run, so those overrides must
		/// return constants rather than subclass fields.
		/// </summary>
		public ReplyToSenderBase(IInsertableObject insertableObject, PartBase part) 
			: base(insertableObject, part)
		{
			DisplayName = TheDefaultDisplayName;

			//Ensure that the fields that we reference exist
			ImprintType.GetProperty( EmailAddressPropName );
			ImprintType.GetProperty( DisplayNamePropName );

			//Create the link
			this.Link.Clear();
			// Link was cleared just before, so "mailto:" is the first piece and the sender's
			// address field follows it as the target.
			this.Link.AddConstant( "mailto:" );
			this.Link.AddField( ImprintType, EmailAddressPropName );

			//Create the link text
			this.LinkText.AddField( ImprintType, EmailAddressPropName );

			//Create the title
			this.Title.AddConstant( "Click to send email to " );
			// The hover title joins the fixed text to the display-name field, so a sender shown as
			// "Ann Cole" gets "Click to send email to Ann Cole".
			this.Title.AddField( ImprintType, DisplayNamePropName );
		}

		public ReplyToSenderBase(ReplyToSenderBase other)
			: base(other)
		{
		}

		#endregion


		#region Copying

		public void CopyFrom(ReplyToSenderBase other)
		{
			//Netload base
			base.CopyFrom(other);
		}

		protected abstract override void InternalCopyFrom(object other);

		#endregion


		#region Data definition

		public override string DisplayName
		{
			get { return base.DisplayName; }
			set { base.DisplayName = value; }
		}

		public abstract override string Category
		{
			get;
		}

		public abstract override string CategorySort
		{
			get;
		}

		public abstract override string Sort
		{
			get;
		}

		public abstract override string Description
		{
			get;
		}

		public abstract override Icon Icon
		{
			get;
		}

		public abstract override IFragment CreateFragment(PartBase part);

		public abstract override object Clone();

		#endregion


		#region Abstract methods

		protected abstract string TheDefaultDisplayName
		{
			get;
		}

		protected abstract Type ImprintType
		{
			get;
		}

		protected abstract string EmailAddressPropName
		{
			get;
		}

		protected abstract string DisplayNamePropName
		{
			get;
		}

		#endregion


	}
}
