using System.Drawing;
using System.Windows.Forms;
using Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI
{
	/// <summary>
	/// A <see cref="PagePanel" /> that is used to display the results of the
	/// Rule Testing process (MailOut) for the Policy.
	/// </summary>
	public partial class TestRulesResultsPanel : PagePanel<Feature>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TestRulesResultsPanel" /> class.
		/// </summary>
		public TestRulesResultsPanel()
		{
		}
		/// <summary>
		/// Initializes the TabCaption for a Tab representing a PagePanel of this
		/// type in the Console.
		/// </summary>
		public override string TabCaption
		{
			get { return Strings.captionTestPolicyMailResultsTab; }
		}
		/// <summary>
		/// Initializes the Icon for a Tab representing a PagePanel of this
		/// type in the Console.
		/// </summary>
		public override Icon Icon
		{
			get { return Icons.MailOut; }
		}
		/// <summary>
		/// Initializes the <see cref="TestRulesResultsPanel" />.
		/// </summary>
		public override void Initialize()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Loads the UI controls with the data from the Console ResultsToConfigure.
		/// </summary>
		/// <param name="hint">Information on the change to the Feature.</param>
		public override void UIFromConfiguration(UpdateHint hint)
		{
			SuspendLayout();
			OutlookUserViewerPanel viewerPanel = new OutlookUserViewerPanel();
			viewerPanel.Dock = DockStyle.Fill;
			viewerPanel.Location = new Point(0, 0);
			viewerPanel.Margin = new Padding(0);
			// A new viewer replaces the old one on every load, so results from an earlier run
			// never stay on screen. The old one is disposed: it lists the signatures of an output
			// user that a new run disposes, and a viewer only taken out would still be painted.
			while (Controls.Count > 0)
			{
				Controls[0].Dispose();
			}
			Controls.Add(viewerPanel);
			OutlookUser OutputOutlookUser = (OutlookUser)Owner.Configuration.Output["OutputOutlookUser"];
			// The viewer is bound to the output user only, not the original, so it shows the
			// settings the user would receive.
			viewerPanel.Owner = new OutlookUserObject { OutlookUser = OutputOutlookUser };
			// Initialize, LoadUI and then UIFromConfiguration run in that order; the viewer is set
			// up before its data is loaded.
			viewerPanel.Initialize();
			viewerPanel.LoadUI();
			viewerPanel.UIFromConfiguration(hint);
			ResumeLayout();
		}
	}
}
