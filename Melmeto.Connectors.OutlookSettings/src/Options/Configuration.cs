/*
 * Holds the mail format options of one policy as typed entries in the base class's property table,
 * and supplies the panel used to edit them. DefineProperties registers each key from PropertyNames
 * with its type and default value. The typed accessors then read and write Properties[key].Value
 * under the same keys, so a key must be defined there before its accessor is used. Getters unbox
 * or cast the stored object, so stored values must match the types given at definition.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Options
{
	[Serializable]
	public class Configuration : CapabilityConfiguration
    {
        #region Properties
        /// <summary>
        /// Keys shared by DefineProperties and the accessors below; changing a value changes the
        /// key under which the property is both defined and looked up.
        /// </summary>
        public struct PropertyNames
		{
			public readonly static string
                MessageFormat = "Connectors.OutlookSettings.Options.MessageFormat",
                WordAsDefaultEditor = "Connectors.OutlookSettings.Options.WordAsDefaultEditor",
                WordAsDefaultRTFEditor = "Connectors.OutlookSettings.Options.WordAsDefaultRTFEditor",
                NewMessageFont = "Connectors.OutlookSettings.Options.NewMessageFont",
                RepliesFont = "Connectors.OutlookSettings.Options.RepliesFont",
                PlainTextFont = "Connectors.OutlookSettings.Options.PlainTextFont",
				SignaturesRemoval = "Connectors.OutlookSettings.Options.SignaturesRemoval",
				StationeryRemoval = "Connectors.OutlookSettings.Options.StationeryRemoval";
		}

		protected override void DefineProperties()
		{
            // Defaults are HTML message format and both Word editor flags off.
            DefineProperty(PropertyNames.MessageFormat, typeof(MessageFormat), MessageFormat.HTML, null);
            DefineProperty(PropertyNames.WordAsDefaultEditor, typeof(bool), false, null);
            DefineProperty(PropertyNames.WordAsDefaultRTFEditor, typeof(bool), false, null);
            DefineProperty(PropertyNames.NewMessageFont, typeof(FontData), FontData.Default, null);
            DefineProperty(PropertyNames.RepliesFont, typeof(FontData), FontData.Default, null);
            // Plain text defaults to a black 10 point Courier New font, unlike the compose and
            // reply fonts which take FontData.Default; a new Font object is built each time the
            // properties are defined.
            DefineProperty(PropertyNames.PlainTextFont, typeof(FontData), new FontData(new FontInfo(new Font("Courier New", 10F)), Color.Black), null);
			// Signatures default to RemoveAll while stationery defaults to DoNotRemove.
			DefineProperty(PropertyNames.SignaturesRemoval, typeof(RemovalMode), RemovalMode.RemoveAll, null);
			DefineProperty(PropertyNames.StationeryRemoval, typeof(RemovalMode), RemovalMode.DoNotRemove, null);
        }

        public override Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Each read builds a new single ConfigurationPanel, so callers get a fresh control every
        /// time rather than a shared one; WizardPanels below does the same.
        /// </summary>
        public override Control[] ConfigurationPanels
        {
            get
            {
                ConfigurationPanel panel = new ConfigurationPanel();
                
                return new Control[] { panel };
            }
        }

		public override Control[] WizardPanels
		{
			get
			{
                ConfigurationPanel panel = new ConfigurationPanel();
                
                return new Control[] { panel };
			}
		}

        public MessageFormat MessageFormat
        {
            // Unboxing cast, so a stored value of any other type throws InvalidCastException here;
            // the bool getters below behave the same way.
            get { return (MessageFormat)Properties[PropertyNames.MessageFormat].Value; }
            set { Properties[PropertyNames.MessageFormat].Value = value; }
        }

        public bool WordAsDefaultEditor
        {
            get { return (bool)Properties[PropertyNames.WordAsDefaultEditor].Value; }
            set { Properties[PropertyNames.WordAsDefaultEditor].Value = value; }
        }

        public bool WordAsDefaultRTFEditor
        {
            get { return (bool)Properties[PropertyNames.WordAsDefaultRTFEditor].Value; }
            set { Properties[PropertyNames.WordAsDefaultRTFEditor].Value = value; }
        }

        public FontData NewMessageFont
        {
            // Uses 'as', so a stored value of another type yields null instead of an exception;
            // ApplyPolicy reads .Font and .Color straight off the result.
            get { return Properties[PropertyNames.NewMessageFont].Value as FontData; }
            set { Properties[PropertyNames.NewMessageFont].Value = value; }
        }

        public FontData RepliesFont
        {
            get { return Properties[PropertyNames.RepliesFont].Value as FontData; }
            set { Properties[PropertyNames.RepliesFont].Value = value; }
        }

        public FontData PlainTextFont
        {
            get { return Properties[PropertyNames.PlainTextFont].Value as FontData; }
            set { Properties[PropertyNames.PlainTextFont].Value = value; }
        }

		public override bool Modified
		{
			get { return base.Modified; }
			set { base.Modified = value; }
		}

		/// <summary>
		/// The property is named SignatureRemoval while its key constant is SignaturesRemoval.
		/// </summary>
		public RemovalMode SignatureRemoval
		{
			get { return (RemovalMode)Properties[PropertyNames.SignaturesRemoval].Value; }
			set { Properties[PropertyNames.SignaturesRemoval].Value = value; }
		}

		public RemovalMode StationeryRemoval
		{
			get { return (RemovalMode)Properties[PropertyNames.StationeryRemoval].Value; }
			set { Properties[PropertyNames.StationeryRemoval].Value = value; }
		}

		#endregion
	}
}
