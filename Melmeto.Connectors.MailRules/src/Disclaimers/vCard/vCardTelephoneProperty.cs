/*
 * Renders a TEL vCard property, either from four named parts (region, area code, number,
 * extension) or from its own value. Type flags and a location are written as upper-case parameters
 * after the base parameters. When there is a group value, the parts are joined with single spaces
 * and empty ones are skipped; otherwise the plain value is written as it is. The value is rendered
 * when the base check allows it or when that value resolves to non-empty text.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	[Serializable]
	public sealed class vCardTelephoneProperty : vCardPropertyGroup
	{
		#region Constant Strings

		private const string nameCountryRegion = "Region";
		private const string nameAreaCode = "AreaCode";
		private const string nameNumber = "Number";
		private const string nameExtension = "Extension";

		#endregion Constant Strings

		#region Initialisation

        /// <summary>
        /// Chains with the property name TEL and an empty value.
        /// </summary>
        public vCardTelephoneProperty( string category, string displayName, string description, int sortOrder )
            : this( category, displayName, description, sortOrder, "TEL" )
		{
		}

        public vCardTelephoneProperty( string category, string displayName, string description, int sortOrder, string name )
            : this( category, displayName, description, sortOrder, name, String.Empty )
		{
		}

        public vCardTelephoneProperty( string category, string displayName, string description, int sortOrder, string name, string value )
            : base( category, displayName, description, sortOrder, name, value )
		{
		}

		#endregion Initialisation

		#region Properties

		public vCardTelephoneType TelephoneType
		{
			get;
			set;
		}

		public vCardTelephoneLocation Location
		{
			get;
			set;
		}

		#endregion Properties

		#region Read Only Properties

		public override Boolean IsReadOnly
		{
			get { return false; }
		}

		public override Boolean IsCharsetRequired
		{
			get { return false; }
		}

		public override Boolean IsMultipleValueSupported
		{
			get { return true; }
		}

		#endregion Read Only Properties

		#region Methods

		/// <summary>Returns telephone numbers included in a flags enumeration as an enumerator</summary>
        private IEnumerable<vCardTelephoneType> GetTelephoneTypes()
        {
            // None returns no types at once. Otherwise each defined flag is tested against the
            // combined value in ascending order; for example, Voice | Cellular (9) yields Voice,
            // then Cellular. None itself is never yielded, because its bitwise AND is always zero.
            if( TelephoneType != vCardTelephoneType.None )
            {
                var types = ( vCardTelephoneType[] ) Enum.GetValues( typeof( vCardTelephoneType ) );

                foreach( var telephoneType in types )
                    if( ( telephoneType & TelephoneType ) != 0 )
                        yield return telephoneType;
            }
        }

        /// <summary>Returns the contents of a telephone number as an enumerator</summary>
        private IEnumerable<String> GetTelephoneValues( IvCardContext context )
        {
            // Parts are yielded in this fixed order even when empty; the caller drops the empty
            // ones.
            yield return ResolveValue( nameCountryRegion, context );
            yield return ResolveValue( nameAreaCode, context );
            yield return ResolveValue( nameNumber, context );
            yield return ResolveValue( nameExtension, context );
        }

		#endregion Methods

        #region Overrides
        
        protected override void DefineProperties( IDictionary<String, vCardPropertyBase> properties )
		{
			properties.Add( nameCountryRegion, new vCardPartialProperty( Strings.vCardCategoryPhoneNumbers,
				Strings.vCardDisplayNameTelephoneRegion,
				Strings.vCardDescriptionTelephoneRegion, 1 ) );

			properties.Add( nameAreaCode, new vCardPartialProperty( Strings.vCardCategoryPhoneNumbers,
				Strings.vCardDisplayNameTelephoneAreaCode,
				Strings.vCardDescriptionTelephoneAreaCode, 2 ) );

			properties.Add( nameNumber, new vCardPartialProperty( Strings.vCardCategoryPhoneNumbers,
				Strings.vCardDisplayNameTelephoneNumber,
				Strings.vCardDescriptionTelephoneNumber, 3 ) );

			properties.Add( nameExtension, new vCardPartialProperty( Strings.vCardCategoryPhoneNumbers,
				Strings.vCardDisplayNameTelephoneExtension,
				Strings.vCardDescriptionTelephoneExtension, 4 ) );
		}

        protected override Boolean ShouldRenderValue( IvCardContext context )
		{
            // Renders if the base check passes or, failing that, if Value resolves to non-empty
            // text through the context.
            return base.ShouldRenderValue( context ) || !String.IsNullOrEmpty( context.ResolveValue( Value ) );
		}

        protected override void RendervCardProperty( IvCardContext context )
		{
            base.RendervCardProperty( context );

            foreach (var telephoneType in GetTelephoneTypes())
                context.Writer.WriteProperty(telephoneType.ToString().ToUpperInvariant());
            
			// Location is written after all type parameters; for example, Work gives WORK and None
			// writes nothing.
			if( Location != vCardTelephoneLocation.None )
				context.Writer.WriteProperty( Location.ToString().ToUpperInvariant() );
		}

        protected override void RendervCardValue( IvCardContext context )
		{
			if( HasGroupValue )
			{
				var builder = new StringBuilder( 64 );
                foreach( String telephoneValue in GetTelephoneValues( context ) )
				{
					// Skipping empty parts avoids doubled spaces. Region "1", an empty area code
					// and number "5550100" give "1 5550100" once TrimEnd drops the last space. If
					// every part is empty, an empty string is written.
					if( String.IsNullOrEmpty( telephoneValue ) )
						continue;
					builder.Append( telephoneValue );
					builder.Append( ' ' );
				}
                context.Writer.WriteValue(builder.ToString().TrimEnd());
			}
			else
                RendervCardValue( context, Value ); // Write this value directly onto the vCard
		}

        #endregion Overrides
	}
}
