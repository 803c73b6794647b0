/*
 * A user control that previews a signature in HTML, Rich Text and Plain Text tabs. Setting
 * SignatureName builds file paths under Folder, reads the text and, if IncludeRTF, the RTF file,
 * disposes any existing preview controls, then calls LoadPreview for the selected tab. Other tabs
 * are filled lazily when SelectedTabChanged fires. Subclasses override Folder and IncludeRTF to
 * read from another folder and skip the RTF file.
 */
namespace Melmeto.Connectors.OutlookSettings
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using Melmeto.Common.UI.DotNetBar;
	using Melmeto.Common.UI.Editors;

	/// <summary>
	/// Summary description for SignaturePreviewPanel.
	/// </summary>
	public class SignaturePreviewPanel : UserControl
	{
		private IContainer components;
		private TabControlPanel htmlPreviewPanel;
		private TabItem htmlPreviewTab;
		private TabControlPanel richTextPreviewPanel;
		private TabItem rtfPreviewTab;
		private TabControlPanel plainTextPreviewPanel;
		private TabItem plainTextPreviewTab;
		/// <summary>
		/// Exposed to subclasses so they can change the tabs, as OWASignaturePreviewPanel hides
		/// index 1, the Rich Text tab.
		/// </summary>
		protected internal Melmeto.Common.UI.DotNetBar.TabControl tabs;

		/// <summary>
		/// Empty by default; LoadPreview only sets a control's Text when the content is not null or
		/// empty.
		/// </summary>
		private string htmlToPreview = string.Empty;
		private string rtfToPreview = string.Empty;
		private string plainTextToPreview = string.Empty;

		public SignaturePreviewPanel()
		{
			InitializeComponent();

			// Must follow InitializeComponent, which creates the tab control.
			this.tabs.SelectedTabFont = this.Font;
		}

		/// <summary>
		/// The html signature to preview
		/// </summary>
		internal string HtmlToPreview
		{
			get
			{
				return this.htmlToPreview;
			}
			set
			{
				this.htmlToPreview = value;
			}
		}

		/// <summary>
		/// The rtf signature to preview
		/// </summary>
		internal string RtfToPreview
		{
			get
			{
				return this.rtfToPreview;
			}
			set
			{
				this.rtfToPreview = value;
			}
		}

		/// <summary>
		/// The plain text signature to preview
		/// </summary>
		internal string PlainTextToPreview
		{
			get
			{
				return this.plainTextToPreview;
			}
			set
			{
				this.plainTextToPreview = value;
			}
		}

		/// <summary>
		/// Personal is the user's documents folder, so a name "Sales" later resolves to
		/// "&lt;Documents&gt;\Melmeto Ltd\Test Signatures\Outlook\Sales.htm".
		/// </summary>
		public virtual string Folder
		{
			get
			{
				// get location of signatures folder
				// and calculate path to test signature file
				string appDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				return string.Format(@"{0}\Melmeto Ltd\Test Signatures\Outlook", appDataPath);
			}
		}

		/// <summary>
		/// When false, SignatureName does not read the .rtf file and RtfToPreview keeps its earlier
		/// value.
		/// </summary>
		protected virtual bool IncludeRTF
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Initializes properties in this class for preview
		/// </summary>
		public string SignatureName
		{
			set
			{
				string path = this.Folder;

				// get html signature
				string htmlSignaturePath = string.Format(@"{0}\{1}.htm", path, value);
				// Stores the path rather than the contents; LoadPreview passes it as the
				// HtmlPreviewPanel's Url, so the preview control loads the file itself.
				this.HtmlToPreview = htmlSignaturePath;

				// get plain text signature
				string plainTextSignaturePath = string.Format(@"{0}\{1}.txt", path, value);
				// File.ReadAllText throws if the file is missing; the setter then stops before the
				// panels are cleared, so the previews of the previous name stay shown.
				this.PlainTextToPreview = System.IO.File.ReadAllText(plainTextSignaturePath);

				if (this.IncludeRTF)
				{
					// get rtf signature
					string rtfSignaturePath = string.Format(@"{0}\{1}.rtf", path, value);
					this.RtfToPreview = System.IO.File.ReadAllText(rtfSignaturePath);
				}
				// Drop previews built for the previous name so each tab is rebuilt with the new content.
				foreach (TabControlPanel previewPanel in new TabControlPanel[] { this.htmlPreviewPanel, this.richTextPreviewPanel, this.plainTextPreviewPanel })
					while (previewPanel.Controls.Count > 0)
						previewPanel.Controls[0].Dispose();
				// Fills only the currently selected tab; the other tabs are filled when they are
				// next selected.
				this.LoadPreview();
			}
		}

		#region Preview Controls

		/// <summary>
		/// Each tab change gives LoadPreview a chance to build that tab's preview.
		/// </summary>
		private void tabs_SelectedTabChanged(object sender, TabStripTabChangedEventArgs e)
		{
			this.LoadPreview();
		}

		/// <summary>
		/// Builds the preview control for a tab when that tab is shown with an empty panel. Once a
		/// panel has a child, the control is not rebuilt until SignatureName empties the panels.
		/// </summary>
		private void LoadPreview()
		{
			TabItem sel = this.tabs.SelectedTab;
			// Each tab's AttachedControl is set to its TabControlPanel in InitializeComponent, so
			// the cast finds the panel for every tab.
			TabControlPanel panel = sel.AttachedControl as TabControlPanel;
			EditorPanelBase control = null;
			string initialContent = string.Empty;

			// A panel with a child already shows the current signature, so nothing is rebuilt.
			if (panel.Controls.Count == 0)
			{
				if (sel == this.htmlPreviewTab)
				{
					// instantiate the html preview panel
					control = new HtmlPreviewPanel();
					((HtmlPreviewPanel)control).Url = this.htmlToPreview;

				}
				else if (sel == this.rtfPreviewTab)
				{
					// instantiate the rtf preview panel
					control = new RtfPreviewPanel();
					initialContent = this.rtfToPreview;
				}
				else if (sel == this.plainTextPreviewTab)
				{
					// instantiate the plain text preview panel
					control = new PlainTextPreviewPanel();
					initialContent = this.plainTextToPreview;
				}

				// add control to content (...suspending layout while
				// we do it!...)
				panel.SuspendLayout();

				// Empty content leaves the new control's default text in place.
				if (!string.IsNullOrEmpty(initialContent))
					control.Text = initialContent;
				
				control.Dock = System.Windows.Forms.DockStyle.Fill;
				// Docked to Fill so the preview takes the whole tab panel.
				panel.Controls.Add(control);
				panel.ResumeLayout();
			}
		}

		#endregion Preview Controls

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.tabs = new Melmeto.Common.UI.DotNetBar.TabControl();
			this.htmlPreviewPanel = new TabControlPanel();
			this.htmlPreviewTab = new TabItem(this.components);
			this.richTextPreviewPanel = new TabControlPanel();
			this.rtfPreviewTab = new TabItem(this.components);
			this.plainTextPreviewPanel = new TabControlPanel();
			this.plainTextPreviewTab = new TabItem(this.components);
			((System.ComponentModel.ISupportInitialize)(this.tabs)).BeginInit();
			this.tabs.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabs
			// 
			this.tabs.CanReorderTabs = false;
			// 
			// 
			// 
			this.tabs.ColorScheme.TabBackground = System.Drawing.Color.Transparent;
			this.tabs.ColorScheme.TabBackground2 = System.Drawing.Color.Transparent;
			this.tabs.ColorScheme.TabItemBackground = System.Drawing.Color.Transparent;
			this.tabs.ColorScheme.TabItemBackground2 = System.Drawing.Color.Transparent;
			this.tabs.ColorScheme.TabItemHotBackgroundColorBlend.AddRange(new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend[] {
																																	   new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(253)), ((System.Byte)(235))), 0F),
																																	   new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(236)), ((System.Byte)(168))), 0.45F),
																																	   new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(218)), ((System.Byte)(89))), 0.45F),
																																	   new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(230)), ((System.Byte)(141))), 1F)});
			this.tabs.ColorScheme.TabItemSelectedBackgroundColorBlend.AddRange(new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend[] {
																																		   new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.White, 0F),
																																		   new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(((System.Byte)(253)), ((System.Byte)(253)), ((System.Byte)(254))), 0.45F),
																																		   new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(((System.Byte)(253)), ((System.Byte)(253)), ((System.Byte)(254))), 0.45F),
																																		   new Melmeto.Common.UI.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(((System.Byte)(253)), ((System.Byte)(253)), ((System.Byte)(254))), 1F)});
			this.tabs.ColorScheme.TabPanelBackground = System.Drawing.Color.Transparent;
			this.tabs.ColorScheme.TabPanelBackground2 = System.Drawing.Color.Transparent;
			this.tabs.Controls.Add(this.htmlPreviewPanel);
			this.tabs.Controls.Add(this.richTextPreviewPanel);
			this.tabs.Controls.Add(this.plainTextPreviewPanel);
			this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabs.Location = new System.Drawing.Point(0, 0);
			this.tabs.Name = "tabs";
			this.tabs.SelectedTabIndex = 0;
			this.tabs.ShowFocusRectangle = false;
			this.tabs.Size = new System.Drawing.Size(411, 330);
			this.tabs.Style = Melmeto.Common.UI.DotNetBar.eTabStripStyle.Office2007Document;
			this.tabs.TabAlignment = Melmeto.Common.UI.DotNetBar.eTabStripAlignment.Bottom;
			this.tabs.TabIndex = 1;
			this.tabs.TabLayoutType = Melmeto.Common.UI.DotNetBar.eTabLayoutType.MultilineWithNavigationBox;
			this.tabs.Tabs.Add(this.htmlPreviewTab);
			this.tabs.Tabs.Add(this.rtfPreviewTab);
			this.tabs.Tabs.Add(this.plainTextPreviewTab);
			this.tabs.SelectedTabChanged += new Melmeto.Common.UI.DotNetBar.TabStrip.SelectedTabChangedEventHandler(this.tabs_SelectedTabChanged);
			// 
			// htmlPreviewPanel
			// 
			this.htmlPreviewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.htmlPreviewPanel.Location = new System.Drawing.Point(0, 0);
			this.htmlPreviewPanel.Name = "htmlPreviewPanel";
			this.htmlPreviewPanel.Padding = new System.Windows.Forms.Padding(1);
			this.htmlPreviewPanel.Size = new System.Drawing.Size(411, 308);
			// 
			// 
			// 
			this.htmlPreviewPanel.Style.BackColor1.Color = System.Drawing.Color.Transparent;
			this.htmlPreviewPanel.Style.BackColor2.Color = System.Drawing.Color.Transparent;
			this.htmlPreviewPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
			this.htmlPreviewPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((System.Byte)(146)), ((System.Byte)(165)), ((System.Byte)(199)));
			this.htmlPreviewPanel.Style.BorderSide = ((Melmeto.Common.UI.DotNetBar.eBorderSide)(((Melmeto.Common.UI.DotNetBar.eBorderSide.Left | Melmeto.Common.UI.DotNetBar.eBorderSide.Right)
				| Melmeto.Common.UI.DotNetBar.eBorderSide.Top)));
			this.htmlPreviewPanel.Style.GradientAngle = -90;
			this.htmlPreviewPanel.TabIndex = 1;
			this.htmlPreviewPanel.TabItem = this.htmlPreviewTab;
			// 
			// htmlPreviewTab
			// 
			this.htmlPreviewTab.AttachedControl = this.htmlPreviewPanel;
			this.htmlPreviewTab.Name = "htmlPreviewTab";
			this.htmlPreviewTab.Text = "HTML";
			// 
			// richTextPreviewPanel
			// 
			this.richTextPreviewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextPreviewPanel.Location = new System.Drawing.Point(0, 0);
			this.richTextPreviewPanel.Name = "richTextPreviewPanel";
			this.richTextPreviewPanel.Padding = new System.Windows.Forms.Padding(1);
			this.richTextPreviewPanel.Size = new System.Drawing.Size(411, 308);
			// 
			// 
			// 
			this.richTextPreviewPanel.Style.BackColor1.Color = System.Drawing.Color.Transparent;
			this.richTextPreviewPanel.Style.BackColor2.Color = System.Drawing.Color.Transparent;
			this.richTextPreviewPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
			this.richTextPreviewPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((System.Byte)(146)), ((System.Byte)(165)), ((System.Byte)(199)));
			this.richTextPreviewPanel.Style.BorderSide = ((Melmeto.Common.UI.DotNetBar.eBorderSide)(((Melmeto.Common.UI.DotNetBar.eBorderSide.Left | Melmeto.Common.UI.DotNetBar.eBorderSide.Right)
				| Melmeto.Common.UI.DotNetBar.eBorderSide.Top)));
			this.richTextPreviewPanel.Style.GradientAngle = -90;
			this.richTextPreviewPanel.TabIndex = 2;
			this.richTextPreviewPanel.TabItem = this.rtfPreviewTab;
			// 
			// rtfPreviewTab
			// 
			this.rtfPreviewTab.AttachedControl = this.richTextPreviewPanel;
			this.rtfPreviewTab.Name = "rtfPreviewTab";
			this.rtfPreviewTab.Text = "Rich Text";
			// 
			// plainTextPreviewPanel
			// 
			this.plainTextPreviewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plainTextPreviewPanel.Location = new System.Drawing.Point(0, 0);
			this.plainTextPreviewPanel.Name = "plainTextPreviewPanel";
			this.plainTextPreviewPanel.Padding = new System.Windows.Forms.Padding(1);
			this.plainTextPreviewPanel.Size = new System.Drawing.Size(411, 308);
			// 
			// 
			// 
			this.plainTextPreviewPanel.Style.BackColor1.Color = System.Drawing.Color.Transparent;
			this.plainTextPreviewPanel.Style.BackColor2.Color = System.Drawing.Color.Transparent;
			this.plainTextPreviewPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
			this.plainTextPreviewPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((System.Byte)(146)), ((System.Byte)(165)), ((System.Byte)(199)));
			this.plainTextPreviewPanel.Style.BorderSide = ((Melmeto.Common.UI.DotNetBar.eBorderSide)(((Melmeto.Common.UI.DotNetBar.eBorderSide.Left | Melmeto.Common.UI.DotNetBar.eBorderSide.Right)
				| Melmeto.Common.UI.DotNetBar.eBorderSide.Top)));
			this.plainTextPreviewPanel.Style.GradientAngle = -90;
			this.plainTextPreviewPanel.TabIndex = 3;
			this.plainTextPreviewPanel.TabItem = this.plainTextPreviewTab;
			// 
			// plainTextPreviewTab
			// 
			this.plainTextPreviewTab.AttachedControl = this.plainTextPreviewPanel;
			this.plainTextPreviewTab.Name = "plainTextPreviewTab";
			this.plainTextPreviewTab.Text = "Plain Text";
			// 
			// SignaturePreviewPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabs);
			this.Name = "SignaturePreviewPanel";
			this.Size = new System.Drawing.Size(411, 330);
			((System.ComponentModel.ISupportInitialize)(this.tabs)).EndInit();
			this.tabs.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
