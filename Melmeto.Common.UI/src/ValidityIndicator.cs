/*
 * A small icon beside an input (its Partner) that shows the input's state: ok, valid,
 * information, warning or invalid. Hovering or clicking shows the Header and Message in a tool
 * tip. UpdateIndicator makes the indicator follow its partner's visibility.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ValidityIndicator : Control
    {
        public enum IndicatorState
        {
            Ok,
            Valid,
            Information,
            Warning,
            Invalid
        }

        private readonly ToolTip toolTip = new ToolTip();
        private IndicatorState state = IndicatorState.Ok;
        private Control partner;
        private string header;
        private string message;

        public ValidityIndicator()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            Size = new Size(20, 20);
            toolTip.ShowAlways = true;
        }

        [DefaultValue(IndicatorState.Ok)]
        public IndicatorState State
        {
            get { return state; }
            set
            {
                state = value;
                UpdateToolTip();
                Invalidate();
            }
        }

        /// <summary>
        /// The input the indicator belongs to.
        /// </summary>
        public Control Partner
        {
            get { return partner; }
            set
            {
                partner = value;
                UpdateIndicator();
            }
        }

        public string Header
        {
            get { return header; }
            set
            {
                header = value;
                UpdateToolTip();
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                UpdateToolTip();
            }
        }

        /// <summary>
        /// The image shown; when none is set the system icon for the state is drawn.
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// The image shown beside the message in the tip.
        /// </summary>
        public Image BodyImage { get; set; }

        /// <summary>
        /// Shows the indicator only while its partner is visible.
        /// </summary>
        public void UpdateIndicator()
        {
            if (partner != null)
                Visible = partner.Visible;
            UpdateToolTip();
            Invalidate();
        }

        private void UpdateToolTip()
        {
            toolTip.ToolTipTitle = header ?? string.Empty;
            switch (state)
            {
                case IndicatorState.Invalid:
                    toolTip.ToolTipIcon = ToolTipIcon.Error;
                    break;
                case IndicatorState.Warning:
                    toolTip.ToolTipIcon = ToolTipIcon.Warning;
                    break;
                default:
                    toolTip.ToolTipIcon = ToolTipIcon.Info;
                    break;
            }
            toolTip.SetToolTip(this, message ?? string.Empty);
        }

        private Icon StateIcon
        {
            get
            {
                switch (state)
                {
                    case IndicatorState.Invalid:
                        return SystemIcons.Error;
                    case IndicatorState.Warning:
                        return SystemIcons.Warning;
                    case IndicatorState.Information:
                        return SystemIcons.Information;
                    default:
                        return null;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Image != null && state != IndicatorState.Ok && state != IndicatorState.Valid)
            {
                e.Graphics.DrawImage(Image, new Rectangle(Point.Empty, ClientSize));
                return;
            }
            Icon icon = StateIcon;
            if (icon != null)
                e.Graphics.DrawIcon(icon, new Rectangle(Point.Empty, ClientSize));
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (!string.IsNullOrEmpty(message))
                toolTip.Show(message, this, Width, 0, 5000);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
