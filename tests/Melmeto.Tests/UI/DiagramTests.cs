using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Diagram;
using Xunit;

namespace Melmeto.Tests.UI
{
	public class DiagramTests
	{
		/// <summary>A step of a flow: a 2 x 2 shape with a "Show Details" action at its top left corner.</summary>
		private sealed class StepShape : Shape
		{
			private readonly List<ShapeAction> actions;

			public StepShape(Diagram site, Cell cell, EventHandler showDetails) : base(site, cell)
			{
				actions = new List<ShapeAction> { new ShapeAction(site, this, new PointF(0, 0), "Show &Details", 0, showDetails, true) };
			}

			public override SizeF Size { get { return new SizeF(2, 2); } }
			public override IList<ShapeAction> Actions { get { return actions; } }
		}

		/// <summary>Two steps in one row, joined by an arrow (grid units of 16 pixels).</summary>
		private sealed class TwoStepDiagram : Diagram
		{
			public int DetailsShown;

			public override void PerformDiagramLayout()
			{
				var rows = new RowGroup(this) { Bounds = new RectangleF(0, 0, 14, 6) };
				var row = new Row(this, rows) { Bounds = new RectangleF(0, 0, 14, 6) };
				var columns = new ColumnGroup(this) { Bounds = new RectangleF(0, 0, 14, 6) };
				var first = new Column(this, columns);
				var second = new Column(this, columns);
				rows.Add(row); RowGroups.Add(rows); Rows.Add(row);
				columns.Add(first); columns.Add(second); ColumnGroups.Add(columns); Columns.Add(first); Columns.Add(second);

				var start = new Cell(this, row, first) { Bounds = new RectangleF(1, 1, 4, 4) };
				var finish = new Cell(this, row, second) { Bounds = new RectangleF(9, 1, 4, 4) };
				row.Add(start); row.Add(finish); first.Add(start); second.Add(finish);
				start.Shape = new StepShape(this, start, (s, e) => DetailsShown++);
				finish.Shape = new StepShape(this, finish, (s, e) => DetailsShown++);

				var arrow = new FlowConnector(this, ConnectorOrientation.Horizontal, start, finish, true);
				arrow.PerformLayout();
				Connectors.Add(arrow);
				DiagramSize = new SizeF(14, 6);
			}
		}

		[Fact]
		public void Diagram_DrawsShapeActionsAndTheConnector_AndAnActionClickRunsIt()
		{
			using (var diagram = new TwoStepDiagram())
			using (var actionImage = new Bitmap(16, 16))
			using (var picture = new Bitmap(14 * 16, 6 * 16))
			{
				using (Graphics g = Graphics.FromImage(actionImage)) g.Clear(Color.Red);
				diagram.ActionImages.Add(actionImage);
				diagram.PerformDiagramLayout();

				using (Graphics g = Graphics.FromImage(picture))
				{
					g.Clear(Color.White);
					diagram.Render(g, new Rectangle(Point.Empty, picture.Size));
				}

				// The first step's shape is (2, 2)-(4, 4) in grid units: its action fills the top left cell.
				Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(2 * 16 + 8, 2 * 16 + 8).ToArgb());
				// The arrow runs at mid height from the first shape's right edge to the second cell.
				Color onLine = picture.GetPixel(7 * 16, 3 * 16);
				Assert.True(onLine.R < 128 && onLine.G < 128 && onLine.B < 128, "no connector line at (112, 48): " + onLine);
				Assert.Equal(Color.White.ToArgb(), picture.GetPixel(7 * 16, 5 * 16 + 8).ToArgb());

				diagram.CheckMouseClick(new Point(10 * 16 + 8, 2 * 16 + 8), MouseButtons.Left, 1);
				Assert.Equal(1, diagram.DetailsShown);
			}
		}

		/// <summary>The diagram's arrow, and the Test Policy diagram's, join the anchors of shapes narrower than their cells, which sit centred in them.</summary>
		[Fact]
		public void Connectors_RunBetweenTheAnchorsOfCentredShapes()
		{
			using (var diagram = new TwoStepDiagram())
			{
				diagram.PerformDiagramLayout();
				var arrow = new Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.FlowConnector(diagram, ConnectorOrientation.Horizontal, diagram.Rows[0][0], diagram.Rows[0][1], true);
				arrow.PerformLayout();

				// The 2 x 2 shapes sit at (2, 2) and (10, 2): the first's right anchor is (4, 3), the second's left anchor (10, 3).
				foreach (PointF[] line in new[] { arrow.LinePath.PathPoints, diagram.Connectors[0].LinePath.PathPoints })
				{
					Assert.Equal(new PointF(4 * 16, 3 * 16), line[0]);
					Assert.Equal(new PointF(10 * 16, 3 * 16), line[line.Length - 1]);
				}
			}
		}
	}
}
