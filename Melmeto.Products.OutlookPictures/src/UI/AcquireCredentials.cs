/*
 * Asks for the name and password of an account allowed to change a user's photo, after the
 * directory refused the change. OK retries with them, Skip (Ignore) leaves this user, Skip All
 * leaves every further user of the run (SkipAll), Cancel stops the run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Products.OutlookPictures.UI
{
    public class AcquireCredentials : Form
    {
        private readonly Label lblMessage = new Label();
        private readonly TextBox txtUser = new TextBox();
        private readonly TextBox txtPassword = new TextBox();

        /// <summary>
        /// Set by Skip All: later logins answer Ignore without asking until the caller clears it.
        /// </summary>
        public static bool SkipAll { get; set; }

        public LocalDirectoryEntryPresentation User { get; set; }

        /// <summary>What was refused (e.g. "update", "delete").</summary>
        public string Action { get; set; }

        public string AdminUser
        {
            get { return txtUser.Text; }
            set { txtUser.Text = value ?? string.Empty; }
        }

        public string AdminPassword
        {
            get { return txtPassword.Text; }
        }

        public AcquireCredentials()
        {
            Text = "Logon Required";
            Icon = Icons.Product;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 170);

            lblMessage.SetBounds(12, 12, 396, 40);
            var lblUser = new Label { Text = "User name:", AutoSize = true, Location = new Point(12, 62) };
            txtUser.SetBounds(110, 59, 298, 20);
            var lblPassword = new Label { Text = "Password:", AutoSize = true, Location = new Point(12, 92) };
            txtPassword.SetBounds(110, 89, 298, 20);
            txtPassword.UseSystemPasswordChar = true;

            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var btnSkip = new Button { Text = "Skip", DialogResult = DialogResult.Ignore };
            var btnSkipAll = new Button { Text = "Skip All", DialogResult = DialogResult.Ignore };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnSkipAll.Click += (s, e) => SkipAll = true;
            btnOK.SetBounds(90, 130, 75, 25);
            btnSkip.SetBounds(171, 130, 75, 25);
            btnSkipAll.SetBounds(252, 130, 75, 25);
            btnCancel.SetBounds(333, 130, 75, 25);

            Controls.AddRange(new Control[] { lblMessage, lblUser, txtUser, lblPassword, txtPassword, btnOK, btnSkip, btnSkipAll, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lblMessage.Text = string.Format("You do not have permission to {0} the photo of {1}. Enter the name and password of an account that has.",
                Action, User == null ? "this user" : User.Name);
        }
    }
}
