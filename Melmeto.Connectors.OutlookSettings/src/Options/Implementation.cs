/*
 * Applies a mail format options policy to one user by building a new options object from the
 * policy's Configuration and attaching it to the user. ApplyPolicy first logs a warning when the
 * user already carries options, or an info message when not, and then replaces the options
 * wholesale, so the last policy applied wins. Each of the three fonts is copied field by field,
 * with the style split into separate booleans and the colour flattened to an ARGB integer. The
 * same text that was logged is handed to the recorded flow element.
 */
using System;
using Melmeto.Common;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Options
{
    public class Implementation : OutlookSettingsCapabilityImplementation
    {
        #region Properties

        /// <summary>
        /// Casts the policy's configuration with 'as'; if the policy carries another configuration
        /// type this is null, and ApplyPolicy throws NullReferenceException on its first read of a
        /// setting.
        /// </summary>
        private Configuration Configuration
        {
            get { return Policy.Configuration as Configuration; }
        }

        #endregion

        #region Methods

        public override void ApplyPolicy(OutlookUser user)
        {
            string resultText;

            // Non-null Options means options were assigned to this user before this call; that is
            // only reported, not prevented, since the assignment below overwrites them.
            if (user.Options != null)
            {
                resultText = String.Format("The user {0} has already been assigned Outlook Mail Format Options by a previous policy. Those settings will be overridden by this policy.", user.DisplayName);
                user.Operation.Warning(resultText);
            }
            else
            {
                resultText = String.Format("The user {0} will be assigned the Outlook mail formatting options associated with this policy.", user.DisplayName);
                user.Operation.Info(resultText);
            }

            // Modify the User
            user.Options = new OutlookUserOptions();

            // Options was just replaced with a new object, so nothing from an earlier policy
            // survives; ComposeFont, ReplyFont and PlainTextFont are written to without being
            // created here, so the OutlookUserOptions constructor has to provide them.
            user.Options.Name = Policy.GeneralInfo.Name;
            
            user.Options.ComposeFont.Name = Configuration.NewMessageFont.Font.Name;
            user.Options.ComposeFont.Size = Configuration.NewMessageFont.Font.Size;
            // ToArgb packs alpha, red, green and blue into one int; opaque black, for example,
            // gives 0xFF000000, which as a signed int is -16777216.
            user.Options.ComposeFont.Colour = Configuration.NewMessageFont.Color.ToColor().ToArgb();
            // FontStyle is a flags enum, so each style is tested by masking: for Bold|Italic
            // (value 3), masking with Bold (1) gives 1 and sets Bold true, while masking with
            // Underline (4) gives 0 and sets Underline false.
            user.Options.ComposeFont.Bold = (Configuration.NewMessageFont.Font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold;
            user.Options.ComposeFont.Italic = (Configuration.NewMessageFont.Font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic;
            user.Options.ComposeFont.Strikeout = (Configuration.NewMessageFont.Font.Style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout;
            user.Options.ComposeFont.Underline = (Configuration.NewMessageFont.Font.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline;

            // Same mapping as the compose font, applied to the replies font.
            user.Options.ReplyFont.Name = Configuration.RepliesFont.Font.Name;
            user.Options.ReplyFont.Size = Configuration.RepliesFont.Font.Size;
            user.Options.ReplyFont.Colour = Configuration.RepliesFont.Color.ToColor().ToArgb();
            user.Options.ReplyFont.Bold = (Configuration.RepliesFont.Font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold;
            user.Options.ReplyFont.Italic = (Configuration.RepliesFont.Font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic;
            user.Options.ReplyFont.Strikeout = (Configuration.RepliesFont.Font.Style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout;
            user.Options.ReplyFont.Underline = (Configuration.RepliesFont.Font.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline;
            
            user.Options.PlainTextFont.Name = Configuration.PlainTextFont.Font.Name;
            user.Options.PlainTextFont.Size = Configuration.PlainTextFont.Font.Size;
            user.Options.PlainTextFont.Colour = Configuration.PlainTextFont.Color.ToColor().ToArgb();
            user.Options.PlainTextFont.Bold = (Configuration.PlainTextFont.Font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold;
            user.Options.PlainTextFont.Italic = (Configuration.PlainTextFont.Font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic;
            user.Options.PlainTextFont.Strikeout = (Configuration.PlainTextFont.Font.Style & System.Drawing.FontStyle.Strikeout) == System.Drawing.FontStyle.Strikeout;
            user.Options.PlainTextFont.Underline = (Configuration.PlainTextFont.Font.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline;
                
            // Enum and bool settings are copied as they are; unlike the fonts they need no
            // conversion.
            user.Options.MessageFormat = Configuration.MessageFormat;
            user.Options.SignatureRemoval = this.Configuration.SignatureRemoval;
            user.Options.StationeryRemoval = this.Configuration.StationeryRemoval;
            user.Options.DefaultWordEditor = this.Configuration.WordAsDefaultEditor;
            user.Options.DefaultWordRTFEditor = this.Configuration.WordAsDefaultRTFEditor;

            // Record a flow element for this user.
            user.RecordFlow(new Features.TestPolicy.UI.FlowDiagram.ApplyMailOptionsElement(user.Options, resultText));
        }

		#endregion
	}
}
