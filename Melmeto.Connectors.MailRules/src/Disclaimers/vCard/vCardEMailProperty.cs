/*
 * Renders an EMAIL vCard property: after the base output it adds a PREF parameter when
 * PreferredAddress is set, then the mail type parameter when one is set. New instances start with
 * the internet mail type, and with an empty value unless one is passed in.
 */
using System;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    [Serializable]
    public sealed class vCardEMailProperty : vCardProperty
    {
        #region Fields

        private String m_MailType;

        #endregion Fields

        #region Initialisation

        public vCardEMailProperty( String category, String displayName, String description, Int32 sortOrder )
            : this( category, displayName, description, sortOrder, String.Empty )
        {
        }

        public vCardEMailProperty( String category, String displayName, String description, Int32 sortOrder, String value )
            : base( category, displayName, description, sortOrder, "EMAIL", value )
        {
            // Default type, so a new instance writes the internet type parameter unless MailType
            // is changed.
            MailType = MailTypes.Internet;
        }

        #endregion Initialisation

        #region Properties

        public Boolean PreferredAddress
        {
            get;
            set;
        }

        public String MailType
        {
            get { return m_MailType; }
            set
            {
                StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;
                // A value of "pref", in any letter case, is discarded and the previous type stays;
                // the preferred flag is carried only by PreferredAddress.
                if (!comparer.Equals(m_MailType) && !comparer.Equals(value, "pref"))
                {
                    m_MailType = value;
                }
            }
        }

        #endregion Properties

        #region Interior Types

        public static class MailTypes
        {
            public const String Internet = "internet";
            public const String X400 = "x400";
            public const String Telex = "TLX";
        }

        #endregion Interior Types

        #region Overrides

        protected override void RendervCardProperty( IvCardContext context )
        {
            // Base output comes first, then PREF, then the type, so the parameters appear in that
            // order.
            base.RendervCardProperty( context );

            if( PreferredAddress )
                context.Writer.WriteProperty( "PREF" );

            if( !String.IsNullOrEmpty( MailType ) )
                context.Writer.WriteProperty( MailType );
        }

        #endregion Overrides
    }
}
