/*
 * Specialises the provider editor for allow-list services. It supplies the tab caption and icon,
 * relabels the header and info text, creates allow-list records bound to the filter's collection,
 * and fills the add and edit dialogs with the allow-list record editor.
 */
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI
{
    public class IPAllowListProviderEditorPanel : IPListProviderEditorPanel
    {
        public override string TabCaption
        {
            get { return "Providers"; }
        }


        public override System.Drawing.Icon Icon
        {
            get
            {
                return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Resources.Icons), "IPAllow")));
            }
        }


        /// <summary>
        /// Runs after the base, so this header text and image replace the defaults set in the
        /// designer code.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.headerLabel.Text = "IP Allow List Providers";
            this.headerLabel.Image = IconLibrary.ToSmallBitmap(AntiSpam.Resources.Icons.WhiteList);
            this.listInfoLabel.Text = "Allow messages from senders listed at the following IP Allow List Provider services:";
        }


        /// <summary>
        /// The new record is constructed with the filter's live record collection.
        /// </summary>
        protected override IPListProviderRecord CreateIPListProviderRecord()
        {
            return new IPAllowListProviderRecord(((IPListProviderFilter)this.Owner).List);
        }


        /// <summary>
        /// The add dialog gets a fresh editor control with every field editable.
        /// </summary>
        protected override void ConfigureNewForm(MelmetoConsoleForm<IPListProviderRecord> form)
        {
            form.PagePanel = new IPAllowListProviderRecordEditorControl();
            form.Text = "Add IP Allow List Provider";
        }


        protected override void ConfigureEditForm(MelmetoConsoleForm<IPListProviderRecord> form)
        {
            // On edit the name field is disabled, so a provider keeps its name and only its other
            // fields can change.
            form.PagePanel = new IPAllowListProviderRecordEditorControl() { NameEditorEnabled = false };
            form.Text = "Edit IP Allow List Provider";
        }
    }
}
