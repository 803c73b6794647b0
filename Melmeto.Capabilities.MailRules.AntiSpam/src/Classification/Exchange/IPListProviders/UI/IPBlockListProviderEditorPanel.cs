/*
 * Adapts the shared IP list provider page for block-list providers. It sets the tab caption, icon
 * and header texts, and overrides how a new record is created and how the add and edit forms are
 * prepared. New records are built against the owning filter's list. Both forms use the block-list
 * record editor, and the edit form disables its name field.
 */
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Console;
using IconResources = Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI
{
    public class IPBlockListProviderEditorPanel : IPListProviderEditorPanel
    {
        public override string TabCaption
        {
            get
            {
                return "Providers";
            }
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                return (System.Drawing.Icon)(new IconHolder( new IconHolder( typeof( IconResources ), "IPBlock" ) ));
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            headerLabel.Text = "IP Block List Providers";
            headerLabel.Image = IconLibrary.ToSmallBitmap(IconResources.BlockList);
            listInfoLabel.Text = "Block messages from senders listed at the following IP Block List Provider services:";
        }

        protected override IPListProviderRecord CreateIPListProviderRecord()
        {
            // The owner is cast with as, so an owner that is not an IPListProviderFilter gives
            // null, and reading List then throws NullReferenceException.
            return new IPBlockListProviderRecord(( (object)Owner as IPListProviderFilter ).List);
        }

        protected override void ConfigureNewForm(MelmetoConsoleForm<IPListProviderRecord> form)
        {
            form.PagePanel = new IPBlockListProviderRecordEditorControl();
            form.Text = "Add IP Block List Provider";
            form.Height = 650;
        }

        protected override void ConfigureEditForm(MelmetoConsoleForm<IPListProviderRecord> form)
        {
            // The object initializer disables the name editor before the form receives the panel,
            // so an existing provider's name cannot be changed.
            form.PagePanel = new IPBlockListProviderRecordEditorControl { NameEditorEnabled = false };
            form.Text = "Edit IP Block List Provider";
            form.Height = 650;
        }
    }
}
