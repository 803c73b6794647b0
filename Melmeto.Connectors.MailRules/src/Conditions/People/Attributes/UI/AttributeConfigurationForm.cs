/*
 * Edits an attribute condition's settings in a two-tab panel: the Basic tab builds a directory
 * filter from rows in an AttributeQueryControl, and the Advanced tab holds the filter as free LDAP
 * text. UIFromConfiguration copies Name, Filter and Container from the owning Configuration into
 * the controls and picks the tab from Owner.Advanced, while ConfigurationFromUI writes them back
 * and, in Basic mode, rebuilds the stored rows from the builder. Initialize loads the
 * connector-wide extra query attributes and the stored rows into the builder, and CollectMore
 * saves those attributes back. The _programmaticChange flag, raised through ProgrammaticFilter,
 * keeps code-driven text in the query box from being copied into the model. The Test button runs
 * the current filter, combined with the mail-rules user query, through the directory picker.
 */
using System;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.UI.DotNetBar;

using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Conditions.People.Attributes.UI
{
	/// <summary>
	/// Owner is the attribute Configuration being edited, and PanelOwner returns that same object.
	/// </summary>
	public class AttributeConfigurationForm : PagePanel<Configuration>
	{
		#region Designer fields
		private System.Windows.Forms.Label lblName;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtName;
		private Melmeto.DirectoryServices.UI.AttributeQueryControl attributeQueryControl1;
		private System.Windows.Forms.Label lblLDAPQuery;
		/// <summary>
		/// Holds the Advanced-mode query. Its TextChanged handler copies user edits into
		/// Owner.Filter.
		/// </summary>
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtLDAPQuery;
		/// <summary>
		/// Lists the entries found by the Test button. Dispose releases it directly.
		/// </summary>
		private Melmeto.DirectoryServices.UI.DirectoryEntryPicker directoryEntryPicker;
		private Melmeto.Common.UI.DotNetBar.ButtonX btnTest;
		private Melmeto.Common.UI.DotNetBar.ButtonX btnBrowse;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtContainer;
		private System.Windows.Forms.Label lblContainer;
		private Melmeto.Common.UI.IconLabel testLabel;
		private System.ComponentModel.IContainer components;
		private Melmeto.Common.UI.DotNetBar.TabControl tabs;
		private TabControlPanel basicTabPanel;
		private TabItem tiBasic;
		private TabControlPanel advancedTabPanel;
		private TabItem tiAdvanced;
		private Common.UI.IconLabel conditionsLabel;
		#endregion

		/// <summary>
		/// The same list object that InitializeMore fills and CollectMore reads.
		/// </summary>
		public AttributeQueryBuilderMore More
		{
			get {return attributeQueryControl1.Builder.More;}
		}

		///////////////////////////////////////////////////////////////
		#region Construction and Initialization

		public AttributeConfigurationForm()
		{
			InitializeComponent();
			// On limited displays both gradient colours are set equal, so the panel is drawn in a
			// single flat colour.
			if (UIInformation.IsLimitedDisplayCapabilities)
			{
				basicTabPanel.Style.BackColor1.Color = basicTabPanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(194, 217, 247);
				advancedTabPanel.Style.BackColor1.Color = basicTabPanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(194, 217, 247);
			}
			// The Filter key is tied to the tab control as a whole, because either tab can supply
			// the filter.
			SetControlProperty(txtName, Configuration.PropertyNames.Name);
			SetControlProperty(tabs, Configuration.PropertyNames.Filter);
			// SearchStopped is raised when a FillList search ends, which lets an empty result be
			// reported to the user.
			directoryEntryPicker.SearchStopped += new Melmeto.DirectoryServices.UI.DirectoryEntryPicker.DirectoryPickerStopSearch(directoryEntryPicker_SearchStopped);
		}

		private void directoryEntryPicker_SearchStopped(object sender, DirectoryEntrySearchCompleteEventArgs args)
		{
			// Report only a search that finished without being cancelled and found nothing.
			if (!args.Cancelled && directoryEntryPicker.Items.Count == 0)
			{
				MessageBox.Show(String.Format("Your query '{0}' returned no results.", directoryEntryPicker.Filter),
					"Search results",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Appends the stored extra attributes to the builder's list without clearing what is
		/// already there.
		/// </summary>
		private void InitializeMore(AttributeQueryBuilderMore more)
		{
			// Without a policy the extra attributes are neither loaded nor saved.
			if (Owner.Condition.Policy == null)
				return;
			// The preference lives on the connector's configuration, not on this condition, so
			// every attribute condition under that connector reads the same list.
			ExtraAttributes extraAttributes = Owner.Condition.Policy.Capability.Connector.MelmetoConfiguration.Preferences["AttributeConditions.ExtraAttributes"].Value as ExtraAttributes;
			// A missing value or one of another type leaves the list unchanged.
			if (extraAttributes != null)
			{
				foreach (AttributeQueryProperty prop in extraAttributes.QueryProperties)
					more.Properties.Add(prop);
			}
		}

		private void CollectMore(AttributeQueryBuilderMore more)
		{
			// Uses the same guard as InitializeMore: with no policy, there is no connector
			// preference to write.
			if (Owner.Condition.Policy == null)
				return;
			//	Save the extra properties back into the Connector Policy
			ExtraAttributes extraAttributes=new ExtraAttributes();
			// A new ExtraAttributes object is built from the builder's current list and then
			// assigned as a whole.
			foreach (AttributeQueryProperty prop in more.Properties)
				extraAttributes.QueryProperties.Add(prop);
			// The whole preference is replaced by the current list, so an attribute removed here
			// is gone for every condition reading this preference.
			Owner.Condition.Policy.Capability.Connector.MelmetoConfiguration.Preferences["AttributeConditions.ExtraAttributes"].Value = extraAttributes;
		}

		#endregion
		///////////////////////////////////////////////////////////////
		#region User Interface

		public override void Initialize()
		{
			base.Initialize ();
			//	First we'll add the additional attributes to the control
			InitializeMore(attributeQueryControl1.Builder.More);
			//	Now we add the existing rows 
			foreach (AttributeRow row in this.Owner.AttributeRows)
			{
				// Each stored row becomes a new builder row with the same sense, field, comparator
				// and operand. An empty list adds no rows here, although ShowEditor puts a blank
				// Add row into an empty list before the form opens.
				AttributeQueryBuilderRow builderRow = attributeQueryControl1.Builder.AddRow();
				builderRow.Sense = row.Sense;
				builderRow.Field = row.ADField;
				builderRow.Comparator = row.Comparator;
				builderRow.Operand = row.Operand;
			}
			// Subscribe only after the stored rows are added, so loading them does not overwrite
			// Owner.Name or Owner.Filter.
			this.txtName.TextChanged +=new EventHandler(txtName_TextChanged);
			// In Basic mode, the builder's filter reaches the model only through this event.
			attributeQueryControl1.Builder.ValidityChange +=new AttributeQueryBuilder.ValidityChangeHandler(Builder_ValidityChange);
		}

		/// <summary>
		/// Copies the builder's filter to the model and also, as a programmatic change, into the
		/// Advanced text box.
		/// </summary>
		private void Builder_ValidityChange(object sender, EventArgs args)
		{
			// Builder changes reach the model only in Basic mode. In Advanced mode the typed query
			// stays authoritative.
			if (!Owner.Advanced)
				Owner.Filter = ProgrammaticFilter = attributeQueryControl1.Builder.Filter;
		}

		/// <summary>
		/// Each change to the name box is written to Owner.Name at once.
		/// </summary>
		private void txtName_TextChanged(object sender, EventArgs e)
		{
			Owner.Name = txtName.Text;
		}
		private string ProgrammaticFilter
		{	//	This lets us track changes to Filter in the Model that are programmatic
			//	and therefore don't need validating like human inputs.
			set
			{
				// Raise the flag before assigning the text. txtLDAPQuery_TextChanged then leaves
				// Owner.Filter and the picker's filter untouched and lowers the flag again.
				_programmaticChange = true;
				txtLDAPQuery.Text = value;
			}
		}

		public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
		{
			get {return Owner;}
		}

		/// <summary>
		/// The extra attributes are saved first, whichever tab is active. After that come Name and
		/// the filter from the active mode's source.
		/// </summary>
		public override void ConfigurationFromUI()
		{
			CollectMore(attributeQueryControl1.Builder.More);
			Owner.Name = txtName.Text;
			if (Owner.Advanced)
				Owner.Filter = txtLDAPQuery.Text;
			else
			{
				Owner.Filter = attributeQueryControl1.Builder.Filter;
				// In Basic mode the stored rows are rebuilt to match the builder exactly. In
				// Advanced mode they are left as they were.
				Owner.AttributeRows.Clear();
				foreach (AttributeQueryBuilderRow row in attributeQueryControl1.Builder.Rows)
					Owner.AttributeRows.Add(new AttributeRow(row.Sense, row.Field, row.Comparator, row.Operand));
			}
		}

		/// <summary>
		/// Once Initialize has subscribed, setting txtName.Text raises TextChanged, which writes
		/// the same name back to Owner.Name.
		/// </summary>
		public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
		{
			txtName.Text = Owner.Name;
			// Loading the filter goes through the programmatic path so it is not treated as a user
			// edit.
			ProgrammaticFilter = Owner.Filter;
			// A null container leaves the container box as it was.
			if (Owner.Container != null)
				txtContainer.Text = new LocalDirectoryEntryPresentation(Owner.Container).Name;
			if (Owner.Advanced)
			{
				// Copy the saved query before switching tabs. Selecting the Advanced tab fires
				// tabs_SelectedTabChanged, which fills the text box with the builder's filter. The
				// assignment below then restores the saved query, and because the flag is already
				// cleared it also writes that query back to Owner.Filter.
				string ldapQuery = Owner.Filter;	//	Don't make me risk programmatic changes
				tabs.SelectedTab = tiAdvanced;
				txtLDAPQuery.Text = ldapQuery;
			}
			else
				tabs.SelectedTab = tiBasic;
		}

		public override string TabCaption
		{
			get {return "Configure Attributes";}
		}

		#endregion
		///////////////////////////////////////////////////////////////
		#region Event Handlers
		private void btnTest_Click(object sender, System.EventArgs e)
		{
			// The selected tab decides the filter source: the builder on Basic, otherwise the
			// typed query text.
			if (tabs.SelectedTab == tiBasic)
			{
				if (attributeQueryControl1.Builder.Valid)
				{
					// The AND with MailRulesUser limits the test to mail-rules users, searched
					// under the chosen container.
					directoryEntryPicker.Filter = StandardQueries.AND(StandardQueries.MailRulesUser, attributeQueryControl1.Builder.Filter);
					// Owner.Container is passed as the search root as-is, null included.
					directoryEntryPicker.SearchRoot = Owner.Container;
					directoryEntryPicker.FillList();
				}
				else
				{
					MessageBox.Show("This query is not correctly formed. Correct the invalid entries and re-run the test.",
						"Test Condition",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
				}
			}
			else
			{
				// An empty or null message means the filter passed validation.
				string msg = LocalDirectoryEntrySet.ValidateFilter(txtLDAPQuery.Text);
				if (String.IsNullOrEmpty(msg))
				{
					directoryEntryPicker.Filter = StandardQueries.AND(StandardQueries.MailRulesUser, txtLDAPQuery.Text);
					directoryEntryPicker.SearchRoot = Owner.Container;
					directoryEntryPicker.FillList();
				}
				else
				{
					MessageBox.Show(String.Format("Your query string is Invalid. {0}", msg),
						"Test Condition",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Writes Name, Filter and, in Basic mode, the rows in the same way as ConfigurationFromUI,
		/// but without saving the extra attributes.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Owner.Name = txtName.Text;
			if (Owner.Advanced)
				Owner.Filter = txtLDAPQuery.Text;
			else
			{
				Owner.Filter = attributeQueryControl1.Builder.Filter;
				Owner.AttributeRows.Clear();
				foreach (AttributeQueryBuilderRow row in attributeQueryControl1.Builder.Rows)
					Owner.AttributeRows.Add(new AttributeRow(row.Sense, row.Field, row.Comparator, row.Operand));
			}
		}

		/// <summary>
		/// Set by ProgrammaticFilter and cleared in txtLDAPQuery_TextChanged and
		/// tabs_SelectedTabChanged. While it is set, the next text change is not copied to the
		/// model.
		/// </summary>
		private bool _programmaticChange = false;	//	Ensures we don't recusively handle programmatic changes
		private void txtLDAPQuery_TextChanged(object sender, System.EventArgs e)
		{
			if (!_programmaticChange)
			{
				// User edits go straight to the picker and the model without validation.
				// Validation happens only when Test is pressed.
				directoryEntryPicker.Filter = txtLDAPQuery.Text;
				Owner.Filter = txtLDAPQuery.Text;
			}
			// Cleared on every change, programmatic or not, so one raised flag skips exactly one
			// TextChanged.
			_programmaticChange = false;
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			//	Present the OU picker dialog
			OUPickerForm pickerForm = new OUPickerForm();
			pickerForm.Text = "Active Directory Container";
			pickerForm.StartPosition = FormStartPosition.CenterParent;
			// Cancelling the picker leaves both Owner.Container and the container box unchanged.
			if (pickerForm.ShowDialog() == DialogResult.OK)
			{
				//	Set the text of the txtContainer to reflect the selected directory entry and set the condition's container to the selected directory entry.
				Owner.Container = pickerForm.SelectedDirectoryEntry;
				txtContainer.Text = new LocalDirectoryEntryPresentation(Owner.Container).Name;
			}
		}

		/// <summary>
		/// Sets the images of the two section labels from the shared icon library when the panel
		/// loads.
		/// </summary>
		private void AttributeConfigurationForm_Load(object sender, System.EventArgs e)
		{
			testLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Icons.Test);
			conditionsLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Icons.Conditions);
		}
		#endregion

		/// <summary>
		/// Runs only after tabs_SelectedTabChanging has let the switch go ahead.
		/// </summary>
		private void tabs_SelectedTabChanged(object sender, Melmeto.Common.UI.DotNetBar.TabStripTabChangedEventArgs e)
		{
			if (tabs.SelectedTab == tiAdvanced)
			{	//	Copying filter from Basic to Advanced
				// Owner.Advanced follows the selected tab. ConfigurationFromUI,
				// Builder_ValidityChange and ValidateFilter read it to choose their behaviour.
				Owner.Advanced = true;
				ProgrammaticFilter = attributeQueryControl1.Builder.Filter;
				// Clear the flag here in case assigning the text raised no TextChanged. Otherwise
				// the user's next edit would be skipped and never reach the model.
				_programmaticChange = false;
			}
			else
			{	//	Copying filter from Advanced to Basic
				Owner.Advanced = false;
				// In Basic mode the advanced text is dropped and the model takes the builder's
				// filter.
				Owner.Filter = attributeQueryControl1.Builder.Filter;
			}
		}

		private void tabs_SelectedTabChanging(object sender, Melmeto.Common.UI.DotNetBar.TabStripTabChangingEventArgs e)
		{
			// Only leaving the Advanced tab is checked. For example, a typed query "(CN=x)"
			// compared with a builder filter "(cn=x)" counts as equal, so the switch happens
			// without a prompt.
			if (e.OldTab == tiAdvanced)
			{	// Check that we're going to lose information
				string previousFilter = attributeQueryControl1.Builder.Filter;
				// The comparison ignores case. The prompt appears only when the advanced text
				// differs from the builder's filter. Choosing Cancel keeps the Advanced tab
				// selected.
				if (string.Compare(previousFilter, txtLDAPQuery.Text, true) != 0 && MessageBox.Show("Switching to Basic mode will lose the changes you have made to your advanced query. Do you want to continue?", "Lose changes", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)==DialogResult.Cancel)
					e.Cancel = true;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The picker is disposed here before the designer's component container, and only when
			// disposing with a non-null container.
			if( disposing && components != null )
			{
				this.directoryEntryPicker.Dispose();
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeConfigurationForm));
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.attributeQueryControl1 = new Melmeto.DirectoryServices.UI.AttributeQueryControl();
			this.lblLDAPQuery = new System.Windows.Forms.Label();
			this.txtLDAPQuery = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.btnTest = new Melmeto.Common.UI.DotNetBar.ButtonX();
			this.directoryEntryPicker = new Melmeto.DirectoryServices.UI.DirectoryEntryPicker();
			this.lblContainer = new System.Windows.Forms.Label();
			this.txtContainer = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.btnBrowse = new Melmeto.Common.UI.DotNetBar.ButtonX();
			this.testLabel = new Melmeto.Common.UI.IconLabel();
			tabs = new Melmeto.Common.UI.DotNetBar.TabControl();
			basicTabPanel = new Melmeto.Common.UI.DotNetBar.TabControlPanel();
			tiBasic = new Melmeto.Common.UI.DotNetBar.TabItem(this.components);
			advancedTabPanel = new Melmeto.Common.UI.DotNetBar.TabControlPanel();
			tiAdvanced = new Melmeto.Common.UI.DotNetBar.TabItem(this.components);
			conditionsLabel = new Common.UI.IconLabel();
			((System.ComponentModel.ISupportInitialize)(tabs)).BeginInit();
			tabs.SuspendLayout();
			basicTabPanel.SuspendLayout();
			advancedTabPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Location = new System.Drawing.Point(23, 29);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(83, 13);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Condition name:";
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
			this.txtName.Border.Class = "TextBoxBorder";
			this.txtName.CausesValidation = false;
			this.txtName.Location = new System.Drawing.Point(156, 26);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(487, 20);
			this.txtName.TabIndex = 1;
			// 
			// attributeQueryControl1
			// 
			this.attributeQueryControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.attributeQueryControl1.AutoScroll = true;
			this.attributeQueryControl1.BackColor = System.Drawing.Color.Transparent;
			this.attributeQueryControl1.CausesValidation = false;
			this.attributeQueryControl1.Location = new System.Drawing.Point(4, 3);
			this.attributeQueryControl1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.attributeQueryControl1.Name = "attributeQueryControl1";
			this.attributeQueryControl1.Size = new System.Drawing.Size(609, 196);
			this.attributeQueryControl1.StartWith = Melmeto.DirectoryServices.UI.StartWith.Noone;
			this.attributeQueryControl1.TabIndex = 0;
			// 
			// lblLDAPQuery
			// 
			this.lblLDAPQuery.AutoSize = true;
			this.lblLDAPQuery.BackColor = System.Drawing.Color.Transparent;
			this.lblLDAPQuery.Location = new System.Drawing.Point(4, 3);
			this.lblLDAPQuery.Name = "lblLDAPQuery";
			this.lblLDAPQuery.Size = new System.Drawing.Size(66, 13);
			this.lblLDAPQuery.TabIndex = 1;
			this.lblLDAPQuery.Text = "LDAP Query";
			// 
			// txtLDAPQuery
			// 
			this.txtLDAPQuery.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
			this.txtLDAPQuery.Border.Class = "TextBoxBorder";
			this.txtLDAPQuery.Location = new System.Drawing.Point(3, 19);
			this.txtLDAPQuery.Multiline = true;
			this.txtLDAPQuery.Name = "txtLDAPQuery";
			this.txtLDAPQuery.Size = new System.Drawing.Size(610, 180);
			this.txtLDAPQuery.TabIndex = 0;
			this.txtLDAPQuery.TextChanged += new System.EventHandler(this.txtLDAPQuery_TextChanged);
			// 
			// btnTest
			// 
			this.btnTest.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnTest.Enabled = true;
			this.btnTest.Location = new System.Drawing.Point(568, 459);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(75, 23);
			this.btnTest.TabIndex = 1;
			this.btnTest.Text = "Test";
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// directoryEntryPicker
			// 
			this.directoryEntryPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.directoryEntryPicker.CausesValidation = false;
			this.directoryEntryPicker.Filter = "(cn=*)";
			this.directoryEntryPicker.FindText = null;
			this.directoryEntryPicker.FullRowSelect = true;
			this.directoryEntryPicker.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.directoryEntryPicker.HideSelection = false;
			this.directoryEntryPicker.Location = new System.Drawing.Point(26, 326);
			this.directoryEntryPicker.MinimumSize = new System.Drawing.Size(75, 4);
			this.directoryEntryPicker.Name = "directoryEntryPicker";
			this.directoryEntryPicker.RequiredProperties = ((System.Collections.Specialized.StringCollection)(resources.GetObject("directoryEntryPicker.RequiredProperties")));
			this.directoryEntryPicker.SearchRoot = null;
			this.directoryEntryPicker.Size = new System.Drawing.Size(617, 127);
			this.directoryEntryPicker.TabIndex = 0;
			this.directoryEntryPicker.UseCompatibleStateImageBehavior = false;
			this.directoryEntryPicker.View = System.Windows.Forms.View.Details;
			// 
			// lblContainer
			// 
			this.lblContainer.AutoSize = true;
			this.lblContainer.Location = new System.Drawing.Point(23, 54);
			this.lblContainer.Name = "lblContainer";
			this.lblContainer.Size = new System.Drawing.Size(133, 13);
			this.lblContainer.TabIndex = 6;
			this.lblContainer.Text = "Active Directory Container:";
			// 
			// txtContainer
			// 
			this.txtContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
			this.txtContainer.Border.Class = "TextBoxBorder";
			this.txtContainer.Location = new System.Drawing.Point(156, 51);
			this.txtContainer.Name = "txtContainer";
			this.txtContainer.ReadOnly = true;
			this.txtContainer.Size = new System.Drawing.Size(457, 20);
			this.txtContainer.TabIndex = 7;
			// 
			// btnBrowse
			// 
			this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.Location = new System.Drawing.Point(617, 50);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(26, 23);
			this.btnBrowse.TabIndex = 1;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// testLabel
			// 
			this.testLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.testLabel.Location = new System.Drawing.Point(3, 305);
			this.testLabel.Name = "testLabel";
			this.testLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.testLabel.Size = new System.Drawing.Size(451, 18);
			this.testLabel.TabIndex = 8;
			this.testLabel.Text = "Test";
			// 
			// tabs
			// 
			this.tabs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
			this.tabs.CanReorderTabs = false;
			// 
			// 
			// 
			this.tabs.ColorScheme.TabBackground = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
			this.tabs.ColorScheme.TabBackground2 = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
			// 
			// 
			// 
			this.tabs.ColorScheme.TabItemBackgroundColorBlend.AddRange(new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend[] {
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(215, 230, 249), 0F),
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(199, 220, 248), 0.45F),
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(179, 208, 245), 0.45F),
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(215, 229, 247), 1F)});
			// 
			// 
			// 
			this.tabs.ColorScheme.TabItemHotBackgroundColorBlend.AddRange(new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend[] {
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 253, 235), 0F),
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 236, 168), 0.45F),
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 218, 89), 0.45F),
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 230, 141), 1F)});
			// 
			// 
			// 
			this.tabs.ColorScheme.TabItemSelectedBackgroundColorBlend.AddRange(new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend[] {
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.White, 0F),
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(253, 253, 254), 0.45F),
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(253, 253, 254), 0.45F),
            new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(253, 253, 254), 1F)});
			// 
			// 
			// 
			this.tabs.ColorScheme.TabPanelBackground = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
			this.tabs.ColorScheme.TabPanelBackground2 = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
			this.tabs.Controls.Add(basicTabPanel);
			this.tabs.Controls.Add(advancedTabPanel);
			this.tabs.Location = new System.Drawing.Point(26, 77);
			this.tabs.Name = "tabs";
			this.tabs.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.tabs.SelectedTabIndex = 0;
			this.tabs.Size = new System.Drawing.Size(617, 225);
			this.tabs.Style = Melmeto.Common.UI.DotNetBar.eTabStripStyle.VS2005Document;
			this.tabs.TabIndex = 9;
			this.tabs.TabLayoutType = Melmeto.Common.UI.DotNetBar.eTabLayoutType.SingleLine;
			this.tabs.Tabs.Add(this.tiBasic);
			this.tabs.Tabs.Add(this.tiAdvanced);
			this.tabs.SelectedTabChanged += new Melmeto.Common.UI.DotNetBar.TabStrip.SelectedTabChangedEventHandler(this.tabs_SelectedTabChanged);
			this.tabs.SelectedTabChanging += new Melmeto.Common.UI.DotNetBar.TabStrip.SelectedTabChangingEventHandler(this.tabs_SelectedTabChanging);
			// 
			// basicTabPanel
			// 
			this.basicTabPanel.Controls.Add(this.attributeQueryControl1);
			this.basicTabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.basicTabPanel.Location = new System.Drawing.Point(0, 22);
			this.basicTabPanel.Name = "basicTabPanel";
			this.basicTabPanel.Padding = new System.Windows.Forms.Padding(1);
			this.basicTabPanel.Size = new System.Drawing.Size(617, 203);
			// 
			// 
			// 
			this.basicTabPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
			this.basicTabPanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
			this.basicTabPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
			this.basicTabPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(165)))), ((int)(((byte)(199)))));
			this.basicTabPanel.Style.BorderSide = ((Melmeto.Common.UI.DotNetBar.eBorderSide)(((Melmeto.Common.UI.DotNetBar.eBorderSide.Left | Melmeto.Common.UI.DotNetBar.eBorderSide.Right) 
            | Melmeto.Common.UI.DotNetBar.eBorderSide.Bottom)));
			this.basicTabPanel.Style.GradientAngle = 90;
			this.basicTabPanel.TabIndex = 1;
			this.basicTabPanel.TabItem = this.tiBasic;
			// 
			// tiBasic
			// 
			this.tiBasic.AttachedControl = this.basicTabPanel;
			this.tiBasic.Name = "tiBasic";
			this.tiBasic.Text = "Basic";
			// 
			// advancedTabPanel
			// 
			this.advancedTabPanel.Controls.Add(this.lblLDAPQuery);
			this.advancedTabPanel.Controls.Add(this.txtLDAPQuery);
			this.advancedTabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.advancedTabPanel.Location = new System.Drawing.Point(0, 22);
			this.advancedTabPanel.Name = "advancedTabPanel";
			this.advancedTabPanel.Padding = new System.Windows.Forms.Padding(1);
			this.advancedTabPanel.Size = new System.Drawing.Size(617, 203);
			// 
			// 
			// 
			this.advancedTabPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
			this.advancedTabPanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
			this.advancedTabPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
			this.advancedTabPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(165)))), ((int)(((byte)(199)))));
			this.advancedTabPanel.Style.BorderSide = ((Melmeto.Common.UI.DotNetBar.eBorderSide)(((Melmeto.Common.UI.DotNetBar.eBorderSide.Left | Melmeto.Common.UI.DotNetBar.eBorderSide.Right) 
            | Melmeto.Common.UI.DotNetBar.eBorderSide.Bottom)));
			this.advancedTabPanel.Style.GradientAngle = 90;
			this.advancedTabPanel.TabIndex = 2;
			this.advancedTabPanel.TabItem = this.tiAdvanced;
			// 
			// tiAdvanced
			// 
			this.tiAdvanced.AttachedControl = this.advancedTabPanel;
			this.tiAdvanced.Name = "tiAdvanced";
			this.tiAdvanced.Text = "Advanced";
			// 
			// conditionsLabel
			// 
			this.conditionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.conditionsLabel.Location = new System.Drawing.Point(3, 3);
			this.conditionsLabel.Name = "conditionsLabel";
			this.conditionsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.conditionsLabel.Size = new System.Drawing.Size(451, 18);
			this.conditionsLabel.TabIndex = 8;
			this.conditionsLabel.Text = "Conditon details";
			// 
			// AttributeConfigurationForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabs);
			this.Controls.Add(this.conditionsLabel);
			this.Controls.Add(this.testLabel);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.directoryEntryPicker);
			this.Controls.Add(this.txtContainer);
			this.Controls.Add(this.lblContainer);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.Name = "AttributeConfigurationForm";
			this.Size = new System.Drawing.Size(665, 488);
			this.Load += new System.EventHandler(this.AttributeConfigurationForm_Load);
			((System.ComponentModel.ISupportInitialize)(tabs)).EndInit();
			tabs.ResumeLayout(false);
			basicTabPanel.ResumeLayout(false);
			advancedTabPanel.ResumeLayout(false);
			advancedTabPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
