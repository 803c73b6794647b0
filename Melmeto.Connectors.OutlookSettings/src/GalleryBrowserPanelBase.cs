/*
 * A settings panel that lets a console form or wizard pick a gallery entry for a policy's
 * configuration, and lets the user create, edit, clone, rename, preview, import, export and delete
 * entries through the configuration's gallery provider. The panel depends on Owner for its
 * configuration, resources and icons, so Owner must be set before Initialize and
 * UIFromConfiguration run. UIFromConfiguration selects the entry named by the configuration's
 * moniker. After that, each handler that changes the selection calls UpdateUI to set which buttons
 * are enabled and UpdateConfiguration to write the selected entry's moniker back. Toolbar buttons
 * act on the browser's selected entry, while context-menu items act on the entry stored in the
 * menu's Tag when it popped up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.UI;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using OutlookResources=Melmeto.Connectors.OutlookSettings.Resources;
using Icon=System.Drawing.Icon;

namespace Melmeto.Connectors.OutlookSettings
{
    public abstract partial class GalleryBrowserPanelBase: UserControl, IMelmetoConsolePanel<PolicyProcessingEngine.Policy>
    {
        #region Private Fields

        /// <summary>
        /// The policy this panel edits; Configuration, Resources, Icon and PanelOwner all
        /// dereference it, so it has to be assigned before any of them is read.
        /// </summary>
        private PolicyProcessingEngine.Policy _owner;
        /// <summary>
        /// Maps configuration property names to controls; Initialize registers the zero-width
        /// dummyLabel, which sits inside validatorPlaceHolder at the far end of actionsBar, under
        /// the moniker property name.
        /// </summary>
        private Dictionary<string, Control> _propertyControlMap = new Dictionary<string, Control>();
        /// <summary>
        /// Returned by Actions; nothing in this class adds entries to it.
        /// </summary>
        private ConsoleActionList _consoleActionList = new ConsoleActionList();
        private readonly IconLibrary iconLibrary = new IconLibrary() ;

        #endregion

        #region Private GalleryControl implementation

        /// <summary>
        /// Cast with as, so an owner whose configuration is not a ConfigurationBase yields null
        /// here; every caller in this class uses the result directly and assumes the cast succeeds.
        /// </summary>
        private ConfigurationBase Configuration
        {
            get { return Owner.Configuration as ConfigurationBase; }
        }

        /// <summary>
        /// Capability resources supply the panel and template icons and the clone icon set in
        /// Initialize.
        /// </summary>
        private PolicyProcessingEngine.CapabilityResources Resources
        {
            get { return Owner.Capability.Settings.Resources; }
        }

        #endregion

        /// <summary>
        /// Chooses what a double-click on an item does; see galleryBrowser_ItemDoubleClicked.
        /// </summary>
        private GalleryBrowserMode browserMode;

        #region Constructors

        public GalleryBrowserPanelBase()
        {
            InitializeComponent();

            // Sets the placeholder width to 22 again after the designer layout has run, which
            // matches the size the designer gives it.
            validatorPlaceHolder.Width = 22;
        }

        /// <summary>
        /// Sets the mode after the parameterless constructor has built the controls, so
        /// double-click behaviour is known from construction.
        /// </summary>
        public GalleryBrowserPanelBase(GalleryBrowserMode mode): this()
        {
            BrowserMode = mode;
        }


        #endregion

        #region Abstract Methods

        /// <summary>
        /// Each concrete panel supplies its tab caption and the wizard title and description below.
        /// </summary>
        public abstract string TabCaption { get; }

        public abstract string WizardTitle { get; }

        public abstract string WizardDescription { get; }

        #endregion

        #region IMelmetoConsolePanel<PolicyProcessingEngine.Policy> Members

        public ConsoleActionList Actions
        {
            get { return _consoleActionList; }
        }

        public GalleryBrowserMode BrowserMode
        {
            get { return browserMode; }
            set { browserMode = value;}
        }

        public Icon Icon
        {
            get { return Resources.DesignPolicyIcon; }
        }

        /// <summary>
        /// Exposes the configuration's GalleryOptions object as the panel's owner object, not the
        /// policy itself.
        /// </summary>
        public PolicyProcessingEngine.PPEObject PanelOwner
        {
            get { return (Owner.Configuration as ConfigurationBase).GalleryOptions; }
        }

        public Icon TemplateIcon
        {
            get { return Resources.Icon; }
        }

        public void Initialize()
        {
            // Binds the browser to the configuration's gallery master and the provider's item
            // type, starting in thumbnail-with-label view; this must come before ViewButton is
            // read below.
            galleryBrowser.SetupGalleryBrowser(Configuration.GalleryMaster,
                Configuration.GalleryProvider.ItemType, BrowseMode.ThumbnailsWithLabels);

            // Add View Button to Actions Bar
            actionsBar.Items.Insert(actionsBar.Items.Count-1, galleryBrowser.ViewButton);

            // Set Button Icons
            newButton.Image = newContextItem.Image = IconLibrary.ToSmallBitmap(OutlookResources.Icons.FileNewBlank);
            // Unlike the other icons, the clone icon comes from the capability's resources rather
            // than the connector's icon set.
            cloneButton.Image = cloneContextItem.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.ClonePolicyIcon);
            editButton.Image = editContextItem.Image = IconLibrary.ToSmallBitmap(OutlookResources.Icons.Edit);
            importButton.Image = IconLibrary.ToSmallBitmap(OutlookResources.Icons.Import);
            exportButton.Image = IconLibrary.ToSmallBitmap(OutlookResources.Icons.Export);
            deleteButton.Image = deleteContextItem.Image = IconLibrary.ToSmallBitmap(OutlookResources.Icons.Delete);
            propertiesButton.Image = propertiesContextItem.Image = IconLibrary.ToSmallBitmap(OutlookResources.Icons.Preferences);
            toolsButton.Image = IconLibrary.ToSmallBitmap(OutlookResources.Icons.Options);
            previewItem.Image = previewContextItem.Image = IconLibrary.ToSmallBitmap(OutlookResources.Icons.Preview);
                       
            // Registered last, once Configuration is known to resolve, because the key comes from
            // the configuration's GalleryOptions.
            PropertyControlMap[Configuration.GalleryOptions.PropertyNames_Moniker] = dummyLabel;
        }

        public void LoadUI()
        {
        }

        public void UIFromConfiguration(UpdateHint hint)
        {
            // A missing or unloadable moniker leaves the browser's selection as it is and disables
            // the entry-specific buttons through UpdateUI(null).
            if (Configuration.GalleryProvider.CanLoad(Configuration.Moniker))
            {
                // Loaded with the same true flag the edit handler uses, and the loaded entry
                // becomes the browser selection before the buttons are updated from it.
                galleryBrowser.SelectedGalleryEntry = Configuration.GalleryProvider.Load(Configuration.Moniker, true);
                UpdateUI(galleryBrowser.SelectedGalleryEntry);
            }
            else
            {
                UpdateUI(null);
            }
        }

        public void ConfigurationFromUI()
        {
            // Configuration values are updated in Gallery Browser Events really, so do nothing...
        }

        #endregion

        #region IMelmetoConsolePanel<PolicyProcessingEngine.Policy> Members

        
        public PolicyProcessingEngine.Policy Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        
        public Dictionary<string, Control> PropertyControlMap
        {
            get { return _propertyControlMap; }
        }

        #endregion

        #region Click Event Handlers / General Events

        private void galleryBrowser_SelectedItemChanged(object sender, ItemSelectedEventArgs e)
        {
            // The wait cursor stays up until UpdateUI and UpdateConfiguration finish, and Update
            // repaints the browser first so the new selection shows before that work starts.
            using (new WaitCursor())
            {
                (sender as Control).Update();
                UpdateUI(e.SelectedItem);
                // A null selection changes button states but leaves the configuration's moniker
                // untouched, because UpdateConfiguration ignores null.
                UpdateConfiguration(e.SelectedItem);
            }
        }

        /// <summary>
        /// Shared by editButton and editContextItem: the toolbar button uses the browser selection
        /// and the menu item uses the entry saved in listViewContextMenu.Tag.
        /// </summary>
        private void editButton_Click(object sender, EventArgs e)
        {
            // Determine correct gallery entry
            IGalleryEntry entry = (sender == editButton) ? 
                galleryBrowser.SelectedGalleryEntry : listViewContextMenu.Tag as IGalleryEntry;
            
            // Load gallery entry for edit, using a writable style of ItemMoniker to ensure 
            // we can safely save the gallery entry to disk
            entry = Configuration.GalleryProvider.Load(entry.Moniker, true);
                       
            string message = string.Empty;
            // The selection and configuration change only when Edit returns true; message is
            // filled by the provider but not shown here.
            if (Configuration.GalleryProvider.Edit(entry, FindForm(), ref message))
            {
                galleryBrowser.SelectedGalleryEntry = entry;
                UpdateUI(entry);
                UpdateConfiguration(entry);
            }
        }

        /// <summary>
        /// Wired to both the toolbar and the context-menu New item; a new entry that the user does
        /// not confirm in Edit is not selected or recorded.
        /// </summary>
        private void newBlankButton_Click(object sender, EventArgs e)
        {
            // Create a new item
            IGalleryEntry entry = Configuration.GalleryProvider.CreateNewGalleryEntry();

            string message = string.Empty;
            if (Configuration.GalleryProvider.Edit(entry, FindForm(), ref message))
            {
                galleryBrowser.SelectedGalleryEntry = entry;
                UpdateUI(entry);
                UpdateConfiguration(entry);
            }
        }

        /// <summary>
        /// Same sender-based source choice as edit, so the context-menu item clones the entry the
        /// menu was opened on.
        /// </summary>
        private void cloneButton_Click(object sender, EventArgs e)
        {
            // Determine correct gallery entry
            IGalleryEntry entry = (sender == cloneButton) ? 
                galleryBrowser.SelectedGalleryEntry : listViewContextMenu.Tag as IGalleryEntry;

            IGalleryEntry clone = entry.Clone() as IGalleryEntry;
            // For example, an entry named "Blue" gets the display name "Copy of Blue" before the
            // property dialog opens.
            clone.DisplayName = string.Format("Copy of {0}", clone.DisplayName);

            // Only the property dialog is shown for a clone, not the full editor; if it returns
            // false, the clone is dropped.
            if (Configuration.GalleryProvider.EditProperties(clone, FindForm()))
            {
                galleryBrowser.SelectedGalleryEntry = clone;
                UpdateUI(clone);
                UpdateConfiguration(clone);
            }
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            // Rebuilt on every import so the first filter label uses the provider's description,
            // replacing the filter set by the designer.
            openFileDialog.Filter = string.Format("{0} (*.zip)|*.zip|All Files (*.*)|*.*",
                Configuration.GalleryProvider.ItemsTypeDescription);

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                ItemMoniker moniker = new ItemMoniker();
                // The chosen file path becomes the moniker's Location, and CanLoad checks that
                // file directly.
                moniker.Location = openFileDialog.FileName;

                if (!Configuration.GalleryProvider.CanLoad(moniker))
                {
                    // not an item to import
                    MessageBox.Show(string.Format("File '{0}' has invalid format and can not be used.{1}" +
                        "Please select another file and try again.", openFileDialog.FileName,
                        Environment.NewLine), "Unable to open file", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    // Leaves the current selection and configuration unchanged after reporting the
                    // bad file.
                    return;
                }

                // Load, clone and edit/save gallery entry with imported data
                IGalleryEntry entry = Configuration.GalleryProvider.Load(moniker, true).Clone() as IGalleryEntry;
                // The cloned entry and the original file path are passed on; the new entry is
                // selected and recorded only if the provider reports success.
                if (Configuration.GalleryProvider.ImportGalleryEntry(entry, moniker.Location))
                {
                    galleryBrowser.SelectedGalleryEntry = entry;
                    UpdateUI(entry);
                    UpdateConfiguration(entry);
                }
            }
        }

        /// <summary>
        /// Only the entry is written out; selection and configuration are not changed.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            // Determine correct gallery entry
            IGalleryEntry entry = (sender == exportButton) ? 
                galleryBrowser.SelectedGalleryEntry : listViewContextMenu.Tag as IGalleryEntry;

            saveFileDialog.Filter = string.Format("{0} (*.zip)|*.zip|All Files (*.*)|*.*",
                Configuration.GalleryProvider.ItemsTypeDescription);
            // The default file name is the last segment of the entry's own location, so exporting
            // an entry stored as "x.zip" suggests "x.zip".
            saveFileDialog.FileName = System.IO.Path.GetFileName(entry.Moniker.Location);

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // IO failures get a message naming the target path; any other exception goes
                    // to the shared exception dialog.
                    Configuration.GalleryProvider.ExportGalleryEntry(entry, saveFileDialog.FileName);
                }
                catch (System.IO.IOException ex)
                {
                    MessageBox.Show(string.Format("There was an error exporting item to location '{0}'.{1}" +
                        "Please ensure that you have permissions to write to the specified location and try again.{1}{1}" +
                        "Error returned was: {1}{2}", saveFileDialog.FileName, Environment.NewLine, ex.Message),
                        "Unable to export", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception ex)
                {
                    ExceptionMessageBox.Show(ex);
                }
            }
        }

        /// <summary>
        /// Refuses the delete while any policy in the same capability still points at this entry;
        /// otherwise it asks for confirmation.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            List<PolicyProcessingEngine.Policy> policies = new List<PolicyProcessingEngine.Policy>();

            // Determine correct gallery entry
            IGalleryEntry entryToDelete = (sender == deleteButton) ? 
                galleryBrowser.SelectedGalleryEntry : listViewContextMenu.Tag as IGalleryEntry;

            // Captured before Delete runs so the moniker location can still be compared
            // afterwards.
            ItemMoniker moniker = entryToDelete.Moniker;

            foreach (PolicyProcessingEngine.Policy policy in Owner.Capability.Policies) // Gather policies that use this template
            {
                ConfigurationBase pConfig = policy.Configuration as ConfigurationBase;
                // Policies whose configuration is not a ConfigurationBase or has no moniker are
                // skipped; a match requires equal Location values.
                if (pConfig != null 
                    && pConfig.Moniker != null
                    && pConfig.Moniker.Location.Equals(moniker.Location))
                {
                    policies.Add(policy);
                }
            }

            if (policies.Count > 0)
            {
                    string message = string.Empty;
                    // Builds one " - name" line per blocking policy; for two policies this gives "
                    // - A" and " - B" on separate lines, inserted into the warning below.
                    policies.ForEach(policy => message += string.Format(" - {0}{1}", 
                        policy.GeneralInfo.Name, Environment.NewLine));
                
                    message = string.Format("You are attempting to delete '{0}' which is currently " +
                        "used in the following policies:{1}{1}{2}{1}" +
                        "In order to delete '{0}' you must modify the policies listed above to use a different design.",
                        entryToDelete.DisplayName, Environment.NewLine, message);

                    MessageBox.Show(message, "Unable to Delete...", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
            else if (MessageBox.Show(string.Format("Are you sure you want to permanently " + 
                "delete '{0}'?.", entryToDelete.DisplayName), "Delete...", MessageBoxButtons.YesNo, 
                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                try
                {
                    Configuration.GalleryProvider.Delete(entryToDelete);
                    // The owner's moniker is cleared after a successful delete when it points at
                    // the deleted design, so the configuration no longer points at a design that
                    // has gone; if Delete throws, the moniker is left as it was.
                    if (Configuration.Moniker != null
                        && Configuration.Moniker.Location.Equals(moniker.Location))
                    {
                        Configuration.Moniker = null;
                    }
                }
                catch (Exception ex)
                {
                    // Failure is reported with the provider's message, and the moniker is not
                    // cleared.
                    MessageBox.Show(string.Format("There was an error deleting '{0}'.{1}" +
                        "The error returned was:{1}{2}", entryToDelete.DisplayName, Environment.NewLine,
                        ex.Message), "Unable to delete item", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The Rename items call this handler, which opens the provider's property dialog for the
        /// chosen entry and updates the selection only on a true result.
        /// </summary>
        private void propertiesButton_Click(object sender, EventArgs e)
        {
            // Determine correct gallery entry
            IGalleryEntry entry = (sender == propertiesButton) ? 
                galleryBrowser.SelectedGalleryEntry : listViewContextMenu.Tag as IGalleryEntry;

            if (Configuration.GalleryProvider.EditProperties(entry, FindForm()))
            {
                galleryBrowser.SelectedGalleryEntry = entry;
                UpdateUI(entry);
                UpdateConfiguration(entry);
            }
        }

        private void previewItem_Click(object sender, EventArgs e)
        {
            // Preview changes nothing; the browser shows the chosen entry.
            IGalleryEntry entry = (sender == previewItem) ? 
                galleryBrowser.SelectedGalleryEntry : listViewContextMenu.Tag as IGalleryEntry;

            galleryBrowser.ShowPreview(entry);
        }

        /// <summary>
        /// Enables the menu items for the entry under the pointer before showing the menu: clone
        /// and preview for any entry, rename, edit and delete only for entries that are not
        /// read-only, and none of these when no entry is under the pointer. New is never disabled
        /// here.
        /// </summary>
        private void galleryBrowser_ContextMenuPopup(object sender, ItemSelectedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                cloneContextItem.Enabled = previewContextItem.Enabled = true;

                propertiesContextItem.Enabled = editContextItem.Enabled = deleteContextItem.Enabled = 
                    !e.SelectedItem.ReadOnly;
            }
            else
            {
                cloneContextItem.Enabled = propertiesContextItem.Enabled = editContextItem.Enabled = 
                    previewContextItem.Enabled = deleteContextItem.Enabled = false;

            }

            // Save selected entry and display menu
            listViewContextMenu.Tag = e.SelectedItem; 
            // The Tag written just above is what the context-menu handlers read, so it must be
            // stored before the menu opens.
            listViewContextMenu.Popup(Control.MousePosition);
        }

        /// <summary>
        /// A double-click acts as the host's default action: OK in a console form, Next in a
        /// wizard, and nothing in any other mode or host.
        /// </summary>
        private void galleryBrowser_ItemDoubleClicked(object sender, ItemSelectedEventArgs e)
        {
            // Perform default button click
            switch (BrowserMode)
            {
                case GalleryBrowserMode.Form:
                    MelmetoConsoleForm<PolicyProcessingEngine.Policy> form =
                        FindForm() as MelmetoConsoleForm<PolicyProcessingEngine.Policy>;
                    
                    if (form != null)
                    {
                        // Nothing happens when the panel is not hosted in the expected console
                        // form type.
                        form.okButton.PerformClick();
                    }
                    
                    break;
                case GalleryBrowserMode.Wizard:
                    WizardForm wizard = FindForm() as WizardForm;
                    if (wizard != null)
                    {
                        wizard.Controller.Navigate(ControlActions.Next);
                    }
                    break;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Keeps the toolbar in line with the given entry: clone, preview and export need any
        /// entry, while rename, edit and delete also need it to be writable. newButton is never
        /// changed, and previewContextItem is set here as well as on popup.
        /// </summary>
        private void UpdateUI(IGalleryEntry value)
        {
            if (value != null)
            {
                cloneButton.Enabled = previewContextItem.Enabled =  previewItem.Enabled = 
                    exportButton.Enabled = true;

                propertiesButton.Enabled = editButton.Enabled = deleteButton.Enabled = 
                    !value.ReadOnly;
            }
            else
            {
                cloneButton.Enabled = editButton.Enabled = editButton.Enabled = exportButton.Enabled =
                    deleteButton.Enabled = previewContextItem.Enabled =  previewItem.Enabled = 
                    propertiesButton.Enabled = false;
            }
        }

        private void UpdateConfiguration(IGalleryEntry value)
        {
            if (value != null)
            {
                // Stores value.Moniker.Clone() rather than the entry's own moniker object; a null
                // value leaves the previous moniker in place.
                Configuration.Moniker = value.Moniker.Clone();
            }
        }

        #endregion
    }
}
