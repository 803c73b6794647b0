using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Actions;
using Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI
{
	/// <summary>
	/// A <see cref="PagePanel" /> for viewing the FlowDiagram of a Policy that
	/// was run by the TestPolicy feature.
	/// </summary>
	public partial class TestFlowDiagramPanel : PagePanel<Feature>
	{
		private FlowDiagram.FlowDiagram diagram;
		private CopyDataAction action;

		/// <summary>
		/// Initializes a new instance of the <see cref="TestFlowDiagramPanel" /> class.
		/// </summary>
		public TestFlowDiagramPanel()
		{
			InitializeComponent();
			diagram = new FlowDiagram.FlowDiagram();
			diagram.FocusedCellChanged += diagram_FocusedCellChanged;
			diagram.ContextMenu = diagramMenu;
			diagram.ShowContextMenu += diagram_ShowContextMenu;
			diagramHost.Controls.Add(diagram);
		}
		/// <summary>
		/// Initializes the TabCaption for a Tab representing a PagePanel of this
		/// type in the Console.
		/// </summary>
		public override string TabCaption
		{
			get { return Strings.captionTestPolicyPipelineResultsTab; }
		}
		/// <summary>
		/// Initializes the Icon for a Tab representing a PagePanel of this
		/// type in the Console.
		/// </summary>
		public override Icon Icon
		{
			get { return Icons.PolicyTesterDiagram; }
		}
		/// <summary>
		/// Initializes this instance of the <see cref="TestFlowDiagramPanel" />.
		/// </summary>
		public override void Initialize()
		{
			// The action is created only once, so repeated calls to Initialize do not add a second
			// copy action to the panel's Actions list.
			if (action == null)
			{
				action = new CopyDataAction(Owner);
				Actions.Add(action);
			}
			// Clears any diagram and info text from an earlier run so the panel starts empty until
			// results are loaded.
			diagram.Clear();
			shapeInfoPanel.Text = string.Empty;
			shapeInfoPanel.Refresh();
			inputInfoPanel.Text = string.Empty;
			inputInfoPanel.Refresh();
		}
		/// <summary>
		/// Loads the UI controls with the data from the Console ResultsToConfigure.
		/// </summary>
		/// <param name="hint">Information on the change to the Feature.</param>
		public override void UIFromConfiguration(UpdateHint hint)
		{
			diagram.Clear();
			// The casts throw if an output entry holds a different type; a missing entry that
			// yields null is handled below.
			diagram.OriginalOutlookUser = (OutlookUser)Owner.Configuration.Output["OriginalOutlookUser"];
			diagram.OutputOutlookUser = (OutlookUser)Owner.Configuration.Output["OutputOutlookUser"];
			diagram.AuditTrail = (List<AuditItem>)Owner.Configuration.Output["AuditTrails"];
			// Scrolls the host back to the top-left so a new diagram is not shown at the old
			// scroll position.
			diagramHost.AutoScrollPosition = Point.Empty;
			// Layout runs only when both users are present; otherwise the diagram stays cleared.
			if (diagram.OriginalOutlookUser != null && diagram.OutputOutlookUser != null)
			{
				diagram.PerformDiagramLayout();
			}
		}
		private void RefreshInfoPanels()
		{
			shapeInfoPanel.Text = string.Empty;
			inputInfoPanel.Text = string.Empty;
			// With no focused cell both panels stay empty; the input details are shown only once a
			// step is chosen.
			if (diagram.FocusedCell != null)
			{
				FlowShape shape = diagram.FocusedCell.Shape as FlowShape;
				if (shape != null)
				{
					shapeInfoPanel.Text = shape.ToMiniMarkup();
				}
				inputInfoPanel.Text = BuildInputInfo();
			}
		}
		private string BuildInputInfo()
		{
			// Assumes the input instance is a TestOutlookUser with a directory entry; otherwise
			// the member accesses below throw.
			TestOutlookUser test = Owner.Configuration.Input.Instance as TestOutlookUser;
			StringBuilder builder = new StringBuilder();
			FlowShape.AddCaption(builder, "Testing User:");
			FlowShape.AddValue(builder, test.DirectoryEntry.Mail);
			FlowShape.AddCaption(builder, "Test Date and Time:");
			// "g" is the general short date and short time pattern of the current culture.
			FlowShape.AddValue(builder, test.OperationDate.ToString("g"));
			return builder.ToString();
		}
		private void diagram_FocusedCellChanged(object sender, System.EventArgs e)
		{
			RefreshInfoPanels();
		}
		private void diagram_ShowContextMenu(object sender, MouseEventArgs e)
		{
			diagramMenu.Popup(diagram.PointToScreen(e.Location));
		}
		private void TestFlowDiagramPanel_SizeChanged(object sender, System.EventArgs e)
		{
			// Nudging the splitter out and back forces the split container to lay out its panels
			// again at the new size without changing the final distance.
			splitContainer.SplitterDistance += 1;
			splitContainer.SplitterDistance -= 1;
			splitContainer.Refresh();
		}
	}
}
