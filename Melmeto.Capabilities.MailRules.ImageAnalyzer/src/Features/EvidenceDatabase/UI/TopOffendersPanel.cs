/*
 * Shows a ranked report of senders of flagged images as a print preview inside a console tab, with
 * a period filter, a top-N filter and export buttons. Initialize builds the controls, opens the
 * XPO session, loads every MailStatistics record and prepares a directory categorizer sized to
 * that record count. GenerateReport runs later through BeginInvoke: it resolves sender directory
 * entries in one batch, builds a new OffendersReport from the current filter values and places its
 * printing system in the preview. Filter changes and Refresh Data clear the preview and queue a
 * new GenerateReport. Print and the Save buttons act only on the printing system currently shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices.UI;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;

using DevExpress.XtraLayout;
using DevExpress.Xpo;
using DevExpress.XtraPrinting.Control;
using DevExpress.XtraPrinting.Localization;

using Action = Melmeto.Console.Elements.Action;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI
{
    // Inside the namespace, so it wins over this assembly's own Action enum.
    using Action = Melmeto.Console.Elements.Action;
	public class TopOffendersPanel : PagePanel<Feature>
	{
		#region PeriodInformation

		/// <summary>
		/// Wraps a period value so the period combo shows its enum description through ToString
		/// while keeping the value for the report.
		/// </summary>
		private class PeriodInformation
		{
			public MessageStatisticPeriod Period { get; private set; }

			public PeriodInformation(MessageStatisticPeriod period)
			{
				Period = period;
			}

			public override string ToString()
			{
				return Melmeto.Common.EnumDescriptionAttribute.GetDescription(Period);
			}
		}

		#endregion

		/// <summary>
		/// Created by LoadData and disposed here or when LoadData replaces it; while it is null,
		/// RefreshADCache skips the directory lookup.
		/// </summary>
		private Categorizer				  categorizer;
		private OffendersReport           report;
		/// <summary>
		/// True only while Initialize runs, so the combo handlers ignore the selection changes
		/// Initialize makes itself.
		/// </summary>
		private bool					  isLoading;

		#region Controls
		private IContainer		    components;
		private LayoutControl		layoutControl;
		private ComboBoxEdit		periodEditor;
		private LayoutControlGroup	filterlayoutGroup;
		private LayoutControlItem	periodLayoutItem;
		private XPCollection		xpData;
		private Session				session;
		private ComboBoxEdit		topEditor;
		private LayoutControlItem	topLayoutItem;
		private PrintableComponentLink		chartPrintLink;
		private ContextMenuBar      cmbGrid;
		private ButtonItem          biContextMenu;
		private PrintControl        printControl;
		private LayoutControlItem   previewControlItem;
		private ButtonX				biSaveButton;
		private LayoutControlItem   layoutControlItem1;
		private ButtonItem			biSaveAsPDF;
		private ButtonItem			biSaveAsXLS;
		private ButtonItem			biSaveAsCSV;

		public override PPEObject PanelOwner { get { return this.Owner.Configuration as PPEObject; } }
		#endregion

		#region Constructor

		public TopOffendersPanel()
		{
			// PreviewLocalizer.Active is static, so this replacement applies to every preview in
			// the process, not only this panel.
			DevExpress.XtraPrinting.Localization.PreviewLocalizer.Active = new ReportPreviewLocalizer();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) { components.Dispose(); }

			// The generated menu buttons are cleared from the sub-items before the menu item
			// itself is disposed.
			if (biContextMenu != null)
			{
				biContextMenu.SubItems.Clear();
				biContextMenu.Dispose();
				biContextMenu = null;
			}

			if (cmbGrid != null)
			{
				cmbGrid.Dispose();
				cmbGrid = null;
			}

			if (categorizer != null)
			{
				categorizer.Dispose();
				categorizer = null;
			}

			if (report != null)
			{
				report.Dispose();
				report = null;
			}

			if (session != null)
			{
				session.Dispose();
				session = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Designer
		/// <summary>
		/// Called from Initialize, not from the constructor, so no child control exists until
		/// Initialize has run.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopOffendersPanel));
			this.session = new DevExpress.Xpo.Session();
			this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
			this.biSaveButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
			this.biSaveAsPDF = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.biSaveAsXLS = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.printControl = new DevExpress.XtraPrinting.Control.PrintControl();
			this.topEditor = new DevExpress.XtraEditors.ComboBoxEdit();
			this.periodEditor = new DevExpress.XtraEditors.ComboBoxEdit();
			this.filterlayoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
			this.periodLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
			this.topLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
			this.previewControlItem = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
			this.chartPrintLink = new DevExpress.XtraPrinting.PrintableComponentLink(this.components);
			this.cmbGrid = new Melmeto.Common.UI.DotNetBar.ContextMenuBar();
			this.biContextMenu = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.xpData = new DevExpress.Xpo.XPCollection();
			this.biSaveAsCSV = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.session)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
			this.layoutControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.topEditor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.periodEditor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.filterlayoutGroup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.periodLayoutItem)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.topLayoutItem)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.previewControlItem)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chartPrintLink.ImageCollection)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xpData)).BeginInit();
			this.SuspendLayout();
			// 
			// layoutControl
			// 
			this.layoutControl.AllowCustomizationMenu = false;
			this.layoutControl.Controls.Add(this.biSaveButton);
			this.layoutControl.Controls.Add(this.printControl);
			this.layoutControl.Controls.Add(this.topEditor);
			this.layoutControl.Controls.Add(this.periodEditor);
			this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layoutControl.Location = new System.Drawing.Point(0, 0);
			this.layoutControl.Name = "layoutControl";
			this.layoutControl.Root = this.filterlayoutGroup;
			this.layoutControl.Size = new System.Drawing.Size(537, 466);
			this.layoutControl.TabIndex = 0;
			this.layoutControl.Text = "layoutControl1";
			// 
			// biSaveButton
			// 
			this.biSaveButton.AccessibleRole = System.Windows.Forms.AccessibleRole.SplitButton;
			this.biSaveButton.AutoExpandOnClick = true;
			this.biSaveButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
			this.biSaveButton.Location = new System.Drawing.Point(469, 0);
			this.biSaveButton.Name = "biSaveButton";
			this.biSaveButton.Size = new System.Drawing.Size(66, 24);
			this.biSaveButton.SubItems.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.biSaveAsPDF,
            this.biSaveAsXLS,
            this.biSaveAsCSV});
			this.biSaveButton.TabIndex = 11;
			this.biSaveButton.Text = "Save";
			// 
			// biSaveAsPDF
			// 
			this.biSaveAsPDF.ImagePaddingHorizontal = 8;
			this.biSaveAsPDF.Name = "biSaveAsPDF";
			this.biSaveAsPDF.Text = "PDF";
			this.biSaveAsPDF.Click += new System.EventHandler(this.biSaveAsPDF_Click);
			// 
			// biSaveAsXLS
			// 
			this.biSaveAsXLS.ImagePaddingHorizontal = 8;
			this.biSaveAsXLS.Name = "biSaveAsXLS";
			this.biSaveAsXLS.Text = "Microsoft Excel";
			this.biSaveAsXLS.Click += new System.EventHandler(this.biSaveAsXLS_Click);
			// 
			// printControl
			// 
			this.printControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.printControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.printControl.ForeColor = System.Drawing.Color.Empty;
			this.printControl.IsMetric = true;
			this.printControl.Location = new System.Drawing.Point(2, 26);
			this.printControl.Name = "printControl";
			this.printControl.Size = new System.Drawing.Size(533, 438);
			this.printControl.TabIndex = 10;
			this.printControl.TooltipFont = new System.Drawing.Font("Tahoma", 8.25F);
			// 
			// topEditor
			// 
			this.topEditor.EditValue = "10";
			this.topEditor.Location = new System.Drawing.Point(28, 2);
			this.topEditor.Name = "topEditor";
			this.topEditor.Properties.Appearance.Options.UseTextOptions = true;
			this.topEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.topEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.topEditor.Properties.Items.AddRange(new object[] {
            "10",
            "25",
            "50",
            "100",
            "All"});
			this.topEditor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.topEditor.Size = new System.Drawing.Size(40, 20);
			this.topEditor.StyleController = this.layoutControl;
			this.topEditor.TabIndex = 9;
			this.topEditor.SelectedIndexChanged += new System.EventHandler(this.topEditor_SelectedIndexChanged);
			// 
			// periodEditor
			// 
			this.periodEditor.Location = new System.Drawing.Point(110, 2);
			this.periodEditor.Name = "periodEditor";
			this.periodEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.periodEditor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.periodEditor.Size = new System.Drawing.Size(355, 20);
			this.periodEditor.StyleController = this.layoutControl;
			this.periodEditor.TabIndex = 5;
			this.periodEditor.SelectedIndexChanged += new System.EventHandler(this.periodEditor_SelectedIndexChanged);
			// 
			// filterlayoutGroup
			// 
			this.filterlayoutGroup.CustomizationFormText = "layoutControlGroup";
			this.filterlayoutGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
			this.filterlayoutGroup.GroupBordersVisible = false;
			this.filterlayoutGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.periodLayoutItem,
            this.topLayoutItem,
            this.previewControlItem,
            this.layoutControlItem1});
			this.filterlayoutGroup.Location = new System.Drawing.Point(0, 0);
			this.filterlayoutGroup.Name = "Root";
			this.filterlayoutGroup.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignModeGroup.AlignLocal;
			this.filterlayoutGroup.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.filterlayoutGroup.Size = new System.Drawing.Size(537, 466);
			this.filterlayoutGroup.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.filterlayoutGroup.Text = "Root";
			this.filterlayoutGroup.TextVisible = false;
			// 
			// periodLayoutItem
			// 
			this.periodLayoutItem.Control = this.periodEditor;
			this.periodLayoutItem.CustomizationFormText = "Period:";
			this.periodLayoutItem.Location = new System.Drawing.Point(70, 0);
			this.periodLayoutItem.Name = "periodLayoutItem";
			this.periodLayoutItem.Size = new System.Drawing.Size(397, 24);
			this.periodLayoutItem.Text = "&Period:";
			this.periodLayoutItem.TextSize = new System.Drawing.Size(34, 13);
			// 
			// topLayoutItem
			// 
			this.topLayoutItem.Control = this.topEditor;
			this.topLayoutItem.CustomizationFormText = "Top:";
			this.topLayoutItem.Location = new System.Drawing.Point(0, 0);
			this.topLayoutItem.MaxSize = new System.Drawing.Size(70, 24);
			this.topLayoutItem.MinSize = new System.Drawing.Size(70, 24);
			this.topLayoutItem.Name = "topLayoutItem";
			this.topLayoutItem.Size = new System.Drawing.Size(70, 24);
			this.topLayoutItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.topLayoutItem.Text = "&Top:";
			this.topLayoutItem.TextSize = new System.Drawing.Size(22, 13);
			// 
			// previewControlItem
			// 
			this.previewControlItem.Control = this.printControl;
			this.previewControlItem.CustomizationFormText = "previewControlItem";
			this.previewControlItem.Location = new System.Drawing.Point(0, 24);
			this.previewControlItem.Name = "previewControlItem";
			this.previewControlItem.Size = new System.Drawing.Size(537, 442);
			this.previewControlItem.Text = "previewControlItem";
			this.previewControlItem.TextSize = new System.Drawing.Size(0, 0);
			this.previewControlItem.TextToControlDistance = 0;
			this.previewControlItem.TextVisible = false;
			// 
			// layoutControlItem1
			// 
			this.layoutControlItem1.Control = this.biSaveButton;
			this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
			this.layoutControlItem1.Location = new System.Drawing.Point(467, 0);
			this.layoutControlItem1.MaxSize = new System.Drawing.Size(70, 0);
			this.layoutControlItem1.MinSize = new System.Drawing.Size(70, 24);
			this.layoutControlItem1.Name = "layoutControlItem1";
			this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 0, 0);
			this.layoutControlItem1.Size = new System.Drawing.Size(70, 24);
			this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutControlItem1.Text = "layoutControlItem1";
			this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem1.TextToControlDistance = 0;
			this.layoutControlItem1.TextVisible = false;
			// 
			// chartPrintLink
			// 
			this.chartPrintLink.EnablePageDialog = false;
			this.chartPrintLink.ImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("chartPrintLink.ImageCollection.ImageStream")));
			this.chartPrintLink.Landscape = true;
			this.chartPrintLink.PrintingSystem = null;
			this.chartPrintLink.PrintingSystemBase = null;
			// 
			// cmbGrid
			// 
			this.cmbGrid.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.biContextMenu});
			this.cmbGrid.Location = new System.Drawing.Point(205, 221);
			this.cmbGrid.Name = "cmbGrid";
			this.cmbGrid.Size = new System.Drawing.Size(127, 25);
			this.cmbGrid.Stretch = true;
			this.cmbGrid.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2003;
			this.cmbGrid.TabIndex = 14;
			this.cmbGrid.TabStop = false;
			// 
			// biContextMenu
			// 
			this.biContextMenu.AutoExpandOnClick = true;
			this.biContextMenu.ImagePaddingHorizontal = 8;
			this.biContextMenu.Name = "biContextMenu";
			this.biContextMenu.Text = "Context Menu";
			// 
			// xpData
			// 
			this.xpData.ObjectType = typeof(Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance.MailStatistics);
			this.xpData.Session = this.session;
			// 
			// biSaveAsCSV
			// 
			this.biSaveAsCSV.GlobalItem = false;
			this.biSaveAsCSV.ImagePaddingHorizontal = 8;
			this.biSaveAsCSV.Name = "biSaveAsCSV";
			this.biSaveAsCSV.Text = "CSV";
			this.biSaveAsCSV.Click += new System.EventHandler(this.biSaveAsCSV_Click);
			// 
			// TopOffendersPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.cmbGrid.SetContextMenuEx(this, this.biContextMenu);
			this.Controls.Add(this.cmbGrid);
			this.Controls.Add(this.layoutControl);
			this.Name = "TopOffendersPanel";
			this.Size = new System.Drawing.Size(537, 466);
			((System.ComponentModel.ISupportInitialize)(this.session)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
			this.layoutControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.topEditor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.periodEditor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.filterlayoutGroup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.periodLayoutItem)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.topLayoutItem)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.previewControlItem)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chartPrintLink.ImageCollection)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xpData)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region UI
		public override string TabCaption
		{
			get { return Strings.captionEvidenceDatabaseOffendersTab; }
		}

		public override Icon Icon
		{
			get { return Icons.Report; }
		}
		#endregion

		/// <summary>
		/// Replaces only the text shown while a document is being generated and leaves every other
		/// preview string at its default.
		/// </summary>
		public class ReportPreviewLocalizer : PreviewLocalizer
		{
			public override string GetLocalizedString(PreviewStringId id)
			{
				PreviewStringId i = id;
				if (i == PreviewStringId.ui_PreviewWindow_Generating)
				{
					return "Generating report. Please wait...";
				}
				return base.GetLocalizedString(id);
			}
		}

		#region Operate
		/// <summary>
		/// The order matters here. The session must be configured before LoadData uses it. All
		/// actions must be added before BuildContextMenu, which reads Actions.
		/// </summary>
		public override void Initialize()
		{
			using (WaitCursor wait = new WaitCursor())
			{
				isLoading = true;

				base.Initialize();
				InitializeComponent();

				ImageAnalyzerDataLayer.ConfigureSession(session);

				periodEditor.Properties.Items.Clear();
				// Stays 0, the first period, if ThisMonth is not among the enum values.
				int selectedIndex = 0;
				foreach (Enum item in Enum.GetValues(typeof(MessageStatisticPeriod)))
				{
					var period = (MessageStatisticPeriod)item;
					periodEditor.Properties.Items.Add(new PeriodInformation(period));

					if (period == MessageStatisticPeriod.ThisMonth)
					{
						selectedIndex = periodEditor.Properties.Items.Count - 1;
					}
				}

				// Setting this fires periodEditor_SelectedIndexChanged, which returns early
				// because isLoading is still true.
				periodEditor.SelectedIndex = selectedIndex;

				Actions.Add(new Action("Refresh Data", "Gets latest data", Icons.Refresh, ConsoleActionType.ToolbarAndContextMenu, OnRefreshAction));

				Actions.Add(new ActionSeparator(ConsoleActionType.ToolbarAndContextMenu));

				Actions.Add(new Action("Print", "Sends report to the printer", Icons.Print, ConsoleActionType.ToolbarAndContextMenu, OnReportAction));

				BuildContextMenu();

				biSaveButton.Image = IconLibrary.ToSmallBitmap(Icons.Save);

				LoadData();

				if (this.Handle != IntPtr.Zero)
				{
					// Queued so the slow report build runs after Initialize returns, not during
					// panel setup.
					BeginInvoke(new MethodInvoker(GenerateReport));
				}

				isLoading = false;
			}
		}


		private void topEditor_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (isLoading)
			{
				return;
			}

			// Clearing the preview first means Print and the Save buttons do nothing until the
			// queued GenerateReport assigns the new report.
			printControl.PrintingSystem = null;

			// Defer the operation to let us have some responsiveness at the UI. This combo receives key strokes so we dont want to block the UI each time
			BeginInvoke(new MethodInvoker(GenerateReport));			
		}

		private void periodEditor_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (isLoading)
			{
				return;
			}

			printControl.PrintingSystem = null;

			// Defer the operation to let us have some responsiveness at the UI. This combo receives key strokes so we dont want to block the UI each time
			BeginInvoke(new MethodInvoker(GenerateReport));			
		}

		void OnRefreshAction(object sender, EventArgs e)
		{
			// Dropping the identity map makes Reload fetch fresh field values instead of reusing
			// the objects the session already holds.
			session.DropIdentityMap();
			xpData.Reload();

			printControl.PrintingSystem = null;

			// Defer the operation to let us have some responsiveness at the UI
			BeginInvoke(new MethodInvoker(GenerateReport));			
		}

		/// <summary>
		/// Does nothing if no report has been generated yet.
		/// </summary>
		void OnReportAction(object sender, EventArgs e)
		{
			if (printControl.PrintingSystem != null)
			{
				printControl.PrintingSystem.PrintDlg();
			}
		}
		#endregion

		#region Context menu
		/// <summary>
		/// Finds the menu buttons whose Tag is this exact Action instance and copies the action's
		/// Enabled state to them.
		/// </summary>
		void action_ActionChanged(object sender, EventArgs args)
		{
			Action action = sender as Action;

			foreach (ButtonItem i in biContextMenu.SubItems)
			{
				if (i.Tag == (object)action)
				{
					i.Enabled = action.Enabled;
				}
			}
		}

		/// <summary>
		/// BuildContextMenu stores the Action in each button's Tag.
		/// </summary>
		void ActionFired(object sender, EventArgs e)
		{
			((sender as ButtonItem).Tag as Action).Fire();
		}

		/// <summary>
		/// The three Save handlers differ only in file filter and export call, and each returns
		/// silently while the preview is empty.
		/// </summary>
		private void biSaveAsPDF_Click(object sender, EventArgs e)
		{
			if (printControl.PrintingSystem != null)
			{
				using (SaveFileDialog saveDlg = new SaveFileDialog())
				{
					saveDlg.Filter = "PDF Document (*.pdf)|*.pdf|All files (*.*)|*.*";
					if (saveDlg.ShowDialog() == DialogResult.OK)
					{
						using (new WaitCursor())
						{
							printControl.PrintingSystem.ExportToPdf(saveDlg.FileName);
						}
					}
				}
			}
		}

		private void biSaveAsXLS_Click(object sender, EventArgs e)
		{
			if (printControl.PrintingSystem != null)
			{
				using (SaveFileDialog saveDlg = new SaveFileDialog())
				{
					saveDlg.Filter = "XLS Document (*.xls)|*.xls|All files (*.*)|*.*";
					if (saveDlg.ShowDialog() == DialogResult.OK)
					{
						using (new WaitCursor())
						{
							printControl.PrintingSystem.ExportToXls(saveDlg.FileName);
						}
					}
				}
			}
		}

		private void biSaveAsCSV_Click(object sender, EventArgs e)
		{
			if (printControl.PrintingSystem != null)
			{
				using (SaveFileDialog saveDlg = new SaveFileDialog())
				{
					saveDlg.Filter = "CSV Document (*.csv)|*.csv|All files (*.*)|*.*";
					if (saveDlg.ShowDialog() == DialogResult.OK)
					{
						using (new WaitCursor())
						{
							printControl.PrintingSystem.ExportToCsv(saveDlg.FileName);
						}
					}
				}
			}
		}

		#endregion

		#region Report generation
		/// <summary>
		/// Loads all records from the database
		/// </summary>
		void LoadData()
		{
			// Loads every record and then replaces any earlier categorizer with one sized to the
			// loaded count. It also requests the directory properties that
			// LocalDirectoryEntryPresentation needs, so later lookups cache them.
			xpData.Load();

			if (categorizer != null)
			{
				categorizer.Dispose();
			}

			categorizer = new Melmeto.Connectors.MailRules.Transport.Categorizer(xpData.Count, Int32.MaxValue, null);
			foreach (string requiredProperty in LocalDirectoryEntryPresentation.RequiredProperties)
			{
				categorizer.RequestCachedProperty(requiredProperty);
			}
		}

		private void GenerateReport()
		{
			// Repaints the panel and pumps messages before the long build, so a cleared preview is
			// drawn before the UI blocks.
			using (new WaitCursor())
			{
				this.Refresh();
			}

			Application.DoEvents();

			using (WaitCursor wc = new WaitCursor())
			{
				// The previous report is disposed before the new one is built. The preview stays
				// empty until the assignment at the end.
				if (report != null)
				{
					report.Dispose();
					report = null;
				}

				report = new OffendersReport();

				xpData.Sorting.Clear();
				var periodInformation = periodEditor.SelectedItem as PeriodInformation;
			
				// Looks up directory entries for every loaded record, not only for the top N,
				// before the report reads them.
				RefreshADCache(xpData.Count);

				int limitRecords;
				// Non-numeric items leave limitRecords at 0. For example, "25" gives 25 and "All"
				// gives 0.
				Int32.TryParse(topEditor.SelectedItem.ToString(), out limitRecords);
				report.LimitUsers = limitRecords;

				report.ReportPeriod = periodInformation.Period;
				report.SetDataSource(xpData);

				report.CreateDocument();

				// Assigning the printing system shows the new document and lets Print and the Save
				// buttons work again.
				printControl.PrintingSystem = report.PrintingSystem;				
			}
        }

		#endregion

		#region Tools
		/// <summary>
		/// Builds directory entry cache to display user info in the report
		/// </summary>
		/// <param name="recordsToLookup">the amount of records to look up from the start</param>
		void RefreshADCache(int recordsToLookup)
		{
			// Without a categorizer no lookup takes place, and the report uses whatever user data
			// the records already hold.
			if (categorizer == null)
			{
				return;
			}

			List<MailUser> userList = new List<MailUser>();

			// Add MailUser objects into the collection in the same order as entries - we use the collection to build a user cache for the enumberation object
			for (int i = 0; i < recordsToLookup; i++)
			{
				MailStatistics mailStatistics = xpData[i] as MailStatistics;

				if (mailStatistics.MailUser == null)
				{
					mailStatistics.MailUser = MailUser.Create(SmtpMailAddress.Create(mailStatistics.Sender));
				}

				if (mailStatistics.MailUser.DirectoryEntry == null)
				{
					categorizer.Categorize(mailStatistics.MailUser);
					userList.Add(mailStatistics.MailUser);
				}
			}

			// lookup will cache lookedup infromation automatically so the report should be fast
			categorizer.Lookup(userList);
		}

		private void BuildContextMenu()
		{
			// Rebuilds the menu from Actions, keeping only actions flagged for the context menu.
			biContextMenu.SubItems.Clear();

			// Add groups separator
			bool groupStart = false;

			// Add actions
			foreach (Action action in this.Actions)
			{
				// A separator adds no button. It only marks the next real button as the start of a
				// group. Adjacent separators therefore collapse into one, and a trailing separator
				// leaves no mark. With Refresh Data, separator, Print, the menu gets Refresh Data,
				// then Print with BeginGroup set.
				ActionSeparator actionSeparator = action as ActionSeparator;

				// ****** Context menu
				if (action.ContextMenu)
				{
					// add group separator
					if (actionSeparator != null)
					{
						groupStart = true;
						continue;
					}

					ButtonItem buttonItem = new ButtonItem(action.Name, action.Name);
					buttonItem.GlobalItem = false;
					buttonItem.Image = IconLibrary.ToSmallBitmap(action.Icon);
					buttonItem.Tag = action;
					buttonItem.Enabled = action.Enabled;
					buttonItem.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
					buttonItem.Click += ActionFired;
					// Keeps the button's Enabled state in step with later changes to the action.
					action.ActionChanged += (action_ActionChanged);
					buttonItem.BeginGroup = groupStart;
					groupStart = false;
					biContextMenu.SubItems.Add(buttonItem);
				}
			}
		}
		#endregion
    }
}
