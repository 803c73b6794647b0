/*
 * The about box: product name, version and copyright of the program.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Melmeto.Products.OutlookPictures.UI
{
    public class AboutBox : Form
    {
        public AboutBox()
        {
            // The version comes from the assembly that contains this class, so it follows that
            // assembly's version and not the running executable's.
            Assembly assembly = typeof(AboutBox).Assembly;
            Text = "About Melmeto Outlook Photos";
            Icon = Icons.Product;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The chained assignment turns off both boxes; with the fixed border, the dialog can't
            // be resized.
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 150);

            var lblProduct = new Label { Text = "Melmeto Outlook Photos", Font = new Font(Font.FontFamily, 12f, FontStyle.Bold), AutoSize = true, Location = new Point(12, 12) };
            var lblVersion = new Label { Text = "Version " + assembly.GetName().Version, AutoSize = true, Location = new Point(12, 45) };
            var lblCompany = new Label { Text = "Copyright © Melmeto Ltd", AutoSize = true, Location = new Point(12, 70) };
            // Setting DialogResult on the button makes a click close the modal dialog with OK,
            // with no handler needed.
            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            btnOK.SetBounds(273, 113, 75, 25);
            Controls.AddRange(new Control[] { lblProduct, lblVersion, lblCompany, btnOK });
            // OK is both the accept and cancel button, so Enter and Esc each close the box with
            // DialogResult.OK.
            AcceptButton = btnOK;
            CancelButton = btnOK;
        }
    }
}
