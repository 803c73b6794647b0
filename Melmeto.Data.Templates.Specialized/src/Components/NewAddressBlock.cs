/*
 * Supplies the concrete address block. It binds the abstract AddressBlockBase to the Signature
 * data type, its address and company property names and the NewHomePage component, and gives the
 * catalogue texts and icon. Clone goes through the copy constructor, and CreateFragment through
 * the constructor that takes this block as the inserted object. Copying adds nothing beyond the
 * base.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Templates.Specialized.Resources;

namespace Melmeto.Data.Templates.Specialized.Components
{
	[Serializable]
	[TypeConverter( typeof( ExpandableObjectConverter ) )]
	public class NewAddressBlock : AddressBlockBase, ICopy<NewAddressBlock>
	{
		public NewAddressBlock() : base() { }

		public NewAddressBlock(IInsertableObject insertableObject, PartBase part) : base(insertableObject, part) { }

		public NewAddressBlock( NewAddressBlock other ) : base(other) { }

		public override string Category { get { return "Address"; } }

		public override string CategorySort { get { return "002"; } }

		public override string Sort { get { return "0000"; } }

		public override string Description { get { return "A compound field containing address information"; } }

		public override Icon Icon { get { return Icons.AddressBlock; } }

		public override IFragment CreateFragment(PartBase part) { return new NewAddressBlock( this, part ); }

		public override object Clone() { return new NewAddressBlock( this ); }

		/// <summary>
		/// The property names below are looked up on Signature, the data type returned here.
		/// </summary>
		protected override Type ImprintType { get { return typeof( Signature ); } }

		protected override Type HomePageType { get { return typeof( NewHomePage ); } }

		protected override string StreetAddressPropName { get { return "StreetAddress"; } }

		protected override string CityPropName { get { return "City"; } }

		protected override string StatePropName { get { return "State"; } }

		protected override string ZipPropName { get { return "Zip"; } }

		protected override string CountryStringPropName { get { return "CountryString"; } }

		protected override string CompanyPropName { get { return "CompanyName"; } }

		public void CopyFrom(NewAddressBlock other)
		{
			base.CopyFrom(other);
		}

		/// <summary>
		/// A source that is not a NewAddressBlock reaches CopyFrom as null.
		/// </summary>
		protected override void InternalCopyFrom(object other)
		{
			CopyFrom( other as NewAddressBlock );
		}
	}
}
