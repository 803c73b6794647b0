/*
 * Presents a choice between matching recipients in all groups or in any group, and exposes it as a
 * Logic value that callers read and write through the Logic property.
 */
namespace Melmeto.Connectors.MailRules.Conditions.People.Groups.UI
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Melmeto.Common.UI;
    using Melmeto.PolicyProcessingEngine;

    public class AndOrSelectionPanel : UserControl
    {
        private IContainer components;
        private MelmetoCheckBoxX rbAnd;
        private MelmetoCheckBoxX rbOr;

        public AndOrSelectionPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reading falls back to Or whenever rbAnd is unchecked, including when neither option is
        /// checked; writing checks rbAnd only for And, and rbOr for every other value.
        /// </summary>
        public Logic Logic
        {
            get
            {
                if (rbAnd.Checked)
                {
                    return Logic.And;
                }

                return Logic.Or;
            }
            set
            {
                if (value == Logic.And)
                {
                    rbAnd.Checked = true;
                }
                else
                {
                    rbOr.Checked = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.rbAnd = new MelmetoCheckBoxX();
            this.rbOr = new MelmetoCheckBoxX();
            base.SuspendLayout();
            this.rbAnd.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.rbAnd.AntiAlias = false;
            this.rbAnd.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbAnd.Location = new System.Drawing.Point(4, 3);
            this.rbAnd.Name = "rbAnd";
            this.rbAnd.RadioGroup = null;
            this.rbAnd.Size = new System.Drawing.Size(176, 0x12);
            this.rbAnd.TabIndex = 0;
            this.rbAnd.TabStop = false;
            this.rbAnd.Text = "Recipient is in &all groups";
            this.rbAnd.TextColor = SystemColors.WindowText;
            this.rbOr.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.rbOr.AntiAlias = false;
            this.rbOr.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbOr.Location = new System.Drawing.Point(4, 0x1b);
            this.rbOr.Name = "rbOr";
            this.rbOr.RadioGroup = null;
            this.rbOr.Size = new System.Drawing.Size(176, 0x12);
            this.rbOr.TabIndex = 1;
            this.rbOr.TabStop = false;
            this.rbOr.Text = "Recipient is in an&y group";
            this.rbOr.TextColor = SystemColors.WindowText;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.rbOr);
            base.Controls.Add(this.rbAnd);
            base.Name = "AndOrSelectionPanel";
            base.Size = new System.Drawing.Size(0x108, 0x31);
            base.ResumeLayout(false);
        }
    }
}
