/*
 * Builds the structured vCard N property from five named sub-properties. DefineProperties
 * registers title, first, middle, last and suffix parts with sort orders 1 to 5. Rendering
 * resolves each part through the context and writes all of them as one multi-valued entry. The
 * property reports itself as always mandatory.
 */
using System;
using System.Collections.Generic;

using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	[Serializable]
	public sealed class vCardNameProperty : vCardPropertyGroup
	{
		#region Constant Strings

		private const string nameTitle = "Title";
		private const string nameFirst = "First";
		private const string nameMiddle = "Middle";
		private const string nameLast = "Last";
		private const string nameSuffix = "Suffix";
		/// <summary>
		/// Default values for the first and last parts; the other three parts start without one.
		/// </summary>
		private const string valueFirstName = "First name";
		private const string valueLastName = "Last name";

		#endregion Constant Strings

		#region Initialisation

		public vCardNameProperty( String category, String displayName, String description, Int32 sortOrder )
			: base( category, displayName, description, sortOrder, "N" )
		{
		}

		#endregion Initialisation

		#region Overrides

		protected override void DefineProperties( IDictionary<String, vCardPropertyBase> properties )
		{
			// This is currently the same name as the property, but may be different in other languages.
			// A standard like vCard should be independent of such localisable elements
			String categoryName = Strings.vCardCategoryName;
			properties.Add( nameTitle, new vCardPartialProperty( categoryName,
				Strings.vCardDisplayNameTitle,
				Strings.vCardDescriptionNameTitle, 1 ) );

			properties.Add( nameFirst, new vCardPartialProperty( categoryName,
				Strings.vCardDisplayNameFirst,
				Strings.vCardDescriptionNameFirst, 2, valueFirstName ) );

			properties.Add( nameMiddle, new vCardPartialProperty( categoryName,
				Strings.vCardDisplayNameMiddle,
				Strings.vCardDescriptionNameMiddle, 3 ) );

			properties.Add( nameLast, new vCardPartialProperty( categoryName,
				Strings.vCardDisplayNameLast,
				Strings.vCardDescriptionNameLast, 4, valueLastName ) );

			properties.Add( nameSuffix, new vCardPartialProperty( categoryName,
				Strings.vCardDisplayNameSuffix,
				Strings.vCardDescriptionNameSuffix, 5 ) );
		}

        protected override void RendervCardValue( IvCardContext context )
		{
            // Must be set before the loop, so the writer treats the five values that follow as
            // multiple values of this one property.
            context.Writer.SetValueWriteMode(vCardWriterValueWriteMode.Multiple);

            foreach (String nameValue in BuildFromProperties(context))
                context.Writer.WriteValue(nameValue);
		}

		private IEnumerable<String> BuildFromProperties( IvCardContext context )
		{
			// Order follows the vCard N structure (family, given, additional, prefix, suffix), not
			// the sort order used in DefineProperties. Empty parts are still yielded, so each
			// later part keeps its position.
			yield return ResolveValue( nameLast, context );
			yield return ResolveValue( nameFirst, context );
			yield return ResolveValue( nameMiddle, context );
			yield return ResolveValue( nameTitle, context );
			yield return ResolveValue( nameSuffix, context );
		}

        #endregion Overrides

        #region Read Only Properties

        /// <summary>
        /// True regardless of whether any part resolves to a value.
        /// </summary>
        public override Boolean IsMandatory
        {
            get { return true; }
        }

        #endregion Read Only Properties
	}
}
