/*
 * Shows a set of images in a borderless pop-up, one tab per image, with a zoomed picture on each
 * page and a small thumbnail in each header along the bottom. ShowImages rebuilds the tabs, shows
 * the pop-up at the given point and starts a one-second timer whose ticks move to the next tab,
 * wrapping round to the first. Clicking a picture or the tab control stops the timer, while the
 * close button and HidePopup stop and release it. The timer is the only state these paths share,
 * and it is null before the first show and after hiding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using Melmeto.Common.Extensions;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.UI
{
    internal class PopupImageViewer : DevExpress.XtraBars.PopupControlContainer
    {
        /// <summary>
        /// Fills the whole pop-up; its pages are replaced on every ShowImages call.
        /// </summary>
        private XtraTabControl previewImagesTabControl;
        /// <summary>
        /// Null until ShowImages creates it and again after HidePopup, so every use checks for null
        /// first.
        /// </summary>
        private Timer timer;

        public PopupImageViewer()
        {
            this.InitControls();
        }

        public PopupImageViewer(IContainer container)
            : base(container)
        {
            this.InitControls();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Removes the handlers attached in InitControls so the tab control keeps no references
            // back to this pop-up.
            if (disposing && this.previewImagesTabControl != null)
            {
                this.previewImagesTabControl.CloseButtonClick -= this.previewImagesTabControl_CloseButtonClick;
                this.previewImagesTabControl.HotTrackedPageChanged -=
                    this.previewImagesTabControl_HotTrackedPageChanged;
            }

            if (disposing && this.timer != null)
            {
                this.timer.Stop();
                this.timer.Tick -= this.timer_Tick;
                this.timer.Dispose();
                this.timer = null;
            }

            base.Dispose(disposing);
        }

        private void InitControls()
        {
            this.BorderStyle = BorderStyles.NoBorder;
            // The width matches the 256-pixel pictures; the extra 38 pixels of height leave room
            // for the bottom headers holding 32-pixel thumbnails.
            this.Size = new Size(256, 294);

            this.previewImagesTabControl = new XtraTabControl
            {
                Appearance =
                {
                    BackColor = SystemColors.Window,
                    Options = { UseBackColor = true }
                },
                BorderStyle = BorderStyles.NoBorder,
                BorderStylePage = BorderStyles.NoBorder,
                ClosePageButtonShowMode = ClosePageButtonShowMode.InActiveTabPageHeader,
                Dock = DockStyle.Fill,
                HeaderAutoFill = DefaultBoolean.False,
                HeaderLocation = TabHeaderLocation.Bottom,
                Location = new Point(0, 0),
                MultiLine = DefaultBoolean.False,
                PaintStyleName = "PropertyView",
                Size = new Size(256, 294),
                TabPageWidth = 32
            };

            this.previewImagesTabControl.CloseButtonClick += this.previewImagesTabControl_CloseButtonClick;
            this.previewImagesTabControl.HotTrackedPageChanged += this.previewImagesTabControl_HotTrackedPageChanged;

            this.Controls.Add(this.previewImagesTabControl);
        }

        private void previewImagesTabControl_HotTrackedPageChanged(object sender, TabPageChangedEventArgs e)
        {
        }

        private void previewImagesTabControl_CloseButtonClick(object sender, EventArgs e)
        {
            // Calls the override below, so the timer is stopped and released before the pop-up
            // hides.
            this.HidePopup();
        }

        private void click_StopAnimation(object sender, EventArgs e)
        {
            // Only pauses the timer; it stays allocated until the next ShowImages or HidePopup
            // disposes it.
            if (this.timer != null)
            {
                this.timer.Stop();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Wraps round: with three pages, index 2 goes back to 0, while index 0 or 1 moves up
            // by one.
            if (this.previewImagesTabControl.SelectedTabPageIndex >=
                this.previewImagesTabControl.TabPages.Count - 1)
            {
                this.previewImagesTabControl.SelectedTabPageIndex = 0;
            }
            else
            {
                this.previewImagesTabControl.SelectedTabPageIndex++;
            }
        }

        public void ShowImages(IEnumerable<Image> images, Point desiredLocation)
        {
            // Drops the pages from any earlier call so only the new images appear.
            var oldPages = new List<XtraTabPage>();
            foreach (XtraTabPage oldPage in this.previewImagesTabControl.TabPages)
            {
                oldPages.Add(oldPage);
            }

            this.previewImagesTabControl.TabPages.Clear();

            foreach (XtraTabPage oldPage in oldPages)
            {
                var oldImages = new List<Image>();
                if (oldPage.Image != null)
                {
                    oldImages.Add(oldPage.Image);
                }

                foreach (Control control in oldPage.Controls)
                {
                    var oldEdit = control as PictureEdit;
                    if (oldEdit != null && oldEdit.Image != null)
                    {
                        oldImages.Add(oldEdit.Image);
                    }
                }

                oldPage.Dispose();
                foreach (Image oldImage in oldImages)
                {
                    oldImage.Dispose();
                }
            }

            foreach (Image image in images)
            {
                // Each page shows its own clone of the image, zoomed to fit 256 by 256 and
                // read-only.
                var pe = new PictureEdit
                {
                    Location = new Point(0, 0),
                    Properties = { AllowFocused = false, BorderStyle = BorderStyles.NoBorder, ReadOnly = true },
                    Size = new Size(256, 256),
                    Image = image.Clone() as Image
                };

                pe.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;

                // Clicking the picture stops the automatic tab changes.
                pe.Click += this.click_StopAnimation;

                // The header image comes from CreateThumbnail with 32 and 32, matching
                // TabPageWidth.
                var xpg = new XtraTabPage { Size = new Size(256, 256), Image = image.CreateThumbnail(32, 32) };

                xpg.Controls.Add(pe);

                this.previewImagesTabControl.TabPages.Add(xpg);

                this.previewImagesTabControl.Click -= this.click_StopAnimation;
                this.previewImagesTabControl.Click += this.click_StopAnimation;

                this.ShowPopup(desiredLocation);

                // Any earlier timer is stopped, unhooked and disposed before a new one is made, so
                // at most one timer advances the tabs.
                if (this.timer != null)
                {
                    this.timer.Stop();
                    this.timer.Tick -= this.timer_Tick;
                    this.timer.Dispose();
                }

                // A Windows Forms timer, so ticks run on the UI thread and can change the selected
                // tab directly.
                this.timer = new Timer { Interval = 1000 };
                this.timer.Tick += this.timer_Tick;
                this.timer.Start();
            }
        }

        /// <inheritdoc />
        public override void HidePopup()
        {
            // Setting the field to null lets a later click or ShowImages see that there is no
            // timer to stop.
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.Tick -= this.timer_Tick;
                this.timer.Dispose();
                this.timer = null;
            }

            base.HidePopup();
        }
    }
}
