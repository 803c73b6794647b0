// Stand-in for DevComponents DotNetBar's SuperTooltip: a provider asks for its tooltip to show or
// hide; the tooltip shows the info's header and body text (markup line breaks kept, other tags
// dropped) in a small borderless window at the mouse.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar
#else
namespace DevComponents.DotNetBar
#endif
{
    /// <summary>Something that shows a super tooltip: it raises DisplayTooltip and HideTooltip.</summary>
    public interface ISuperTooltipInfoProvider
    {
        event EventHandler DisplayTooltip;
        event EventHandler HideTooltip;
        Rectangle ComponentRectangle { get; }
    }

    /// <summary>The texts of a super tooltip.</summary>
    public class SuperTooltipInfo
    {
        public SuperTooltipInfo() { }

        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        {
            HeaderText = headerText;
            FooterText = footerText;
            BodyText = bodyText;
            BodyImage = bodyImage;
            FooterImage = footerImage;
            Color = color;
        }

        public string HeaderText { get; set; }
        public string BodyText { get; set; }
        public string FooterText { get; set; }
        public Image BodyImage { get; set; }
        public Image FooterImage { get; set; }
        public eTooltipColor Color { get; set; }
    }

    public enum eTooltipColor { Default, Blue, Yellow, Green, Red, Magenta, BlackMist, Silver, Lemon, Apple, Office2003, System, Gray }

    /// <summary>The tooltip about to show; handlers may change its info.</summary>
    public class SuperTooltipEventArgs : EventArgs
    {
        public SuperTooltipEventArgs(object source, SuperTooltipInfo tooltipInfo, Point location)
        {
            Source = source;
            TooltipInfo = tooltipInfo;
            Location = location;
        }

        public object Source { get; private set; }
        public SuperTooltipInfo TooltipInfo { get; private set; }
        public Point Location { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void SuperTooltipEventHandler(object sender, SuperTooltipEventArgs e);

    /// <summary>Shows the tooltip info set for a provider when the provider asks.</summary>
    public class SuperTooltip : Component
    {
        private readonly Dictionary<object, SuperTooltipInfo> infos = new Dictionary<object, SuperTooltipInfo>();
        private Form window;
        private Timer durationTimer;

        public SuperTooltip() { }
        public SuperTooltip(IContainer container) { if (container != null) container.Add(this); }

        public bool CheckTooltipPosition { get; set; }
        public bool PositionBelowControl { get; set; }
        /// <summary>How long the tooltip stays, in seconds (0: until hidden).</summary>
        public int TooltipDuration { get; set; }
        public int DelayTooltipHideDuration { get; set; }
        public Size MinimumTooltipSize { get; set; }
        public eTooltipColor DefaultTooltipSettings { get; set; }

        public event SuperTooltipEventHandler BeforeTooltipDisplay;

        /// <summary>Raised for a link in the tooltip's markup; the tooltip drops the link tags, so nothing here raises it.</summary>
        public event MarkupLinkClickEventHandler MarkupLinkClick;

        public SuperTooltipInfo GetSuperTooltip(object provider)
        {
            SuperTooltipInfo info;
            return infos.TryGetValue(provider, out info) ? info : null;
        }

        public void SetSuperTooltip(object provider, SuperTooltipInfo info)
        {
            bool known = infos.ContainsKey(provider);
            if (info == null)
            {
                infos.Remove(provider);
                return;
            }
            infos[provider] = info;
            ISuperTooltipInfoProvider source = provider as ISuperTooltipInfoProvider;
            if (source != null && !known)
            {
                source.DisplayTooltip += delegate { ShowTooltip(provider); };
                source.HideTooltip += delegate { HideTooltip(); };
            }
        }

        /// <summary>The tooltip text as plain text: line breaks kept, markup tags dropped.</summary>
        internal static string PlainText(string markup)
        {
            if (string.IsNullOrEmpty(markup)) return string.Empty;
            string text = Regex.Replace(markup, @"<br\s*/?>", Environment.NewLine, RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", string.Empty);
            return System.Net.WebUtility.HtmlDecode(text);
        }

        public void ShowTooltip(object provider)
        {
            SuperTooltipInfo info = GetSuperTooltip(provider);
            if (info == null) return;
            SuperTooltipEventArgs args = new SuperTooltipEventArgs(provider, info, Cursor.Position);
            if (BeforeTooltipDisplay != null) BeforeTooltipDisplay(this, args);
            if (args.Cancel) return;
            HideTooltip();
            string text = PlainText(info.HeaderText);
            string body = PlainText(info.BodyText);
            if (text.Length > 0 && body.Length > 0) text += Environment.NewLine;
            text += body;
            window = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                TopMost = true,
                BackColor = SystemColors.Info,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Location = new Point(args.Location.X + 12, args.Location.Y + 16),
            };
            window.Controls.Add(new Label { Text = text, AutoSize = true, Padding = new Padding(4), ForeColor = SystemColors.InfoText });
            window.Show();
            if (TooltipDuration > 0)
            {
                durationTimer = new Timer { Interval = TooltipDuration * 1000 };
                durationTimer.Tick += delegate { HideTooltip(); };
                durationTimer.Start();
            }
        }

        public void HideTooltip()
        {
            if (durationTimer != null) { durationTimer.Dispose(); durationTimer = null; }
            if (window != null) { window.Dispose(); window = null; }
        }

        /// <summary>Whether a tooltip shows now.</summary>
        public bool IsTooltipVisible { get { return window != null && window.Visible; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing) HideTooltip();
            base.Dispose(disposing);
        }
    }
}
