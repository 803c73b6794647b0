/*
 * Own class, written from its caller (007 DisclaimerOptionsPanel, the vCard properties link): a
 * modal dialog that edits one object's properties in a property grid, with OK/Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.UI
{
    public class PropertiesDialog : MelmetoForm
    {
        private readonly PropertyGrid propertyGrid;

        public PropertiesDialog()
        {
            this.propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(75, 23) };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right, Size = new Size(75, 23) };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 37 };

            this.ClientSize = new Size(400, 450);
            buttonOk.Location = new Point(buttons.Width - 168, 7);
            buttonCancel.Location = new Point(buttons.Width - 87, 7);
            buttons.Controls.Add(buttonOk);
            buttons.Controls.Add(buttonCancel);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(buttons);
            this.AcceptButton = buttonOk;
            this.CancelButton = buttonCancel;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The object edited in the grid; changes go straight to it.
        /// </summary>
        public object SelectedObject
        {
            get { return this.propertyGrid.SelectedObject; }
            set { this.propertyGrid.SelectedObject = value; }
        }
    }
}
