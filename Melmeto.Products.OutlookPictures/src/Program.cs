/*
 * Starts the desktop application: it upgrades saved settings, stops with a message unless the
 * current user's directory entry can be found, registers embedded banner files under an opres:
 * protocol, and runs a message loop whose main window is the directory browser. A splash screen is
 * shown while the browser is built, and its BeforeDurationComplete event is cancelled while the
 * browser is not visible. DirectResources is filled before the loop starts because pictures read
 * their silhouettes from it.
 */
using System;
using System.Resources;
using System.Windows.Forms;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Console.Host.Interfaces;
using Melmeto.DirectoryServices;
using Melmeto.Products.OutlookPictures.Properties;
using Melmeto.Products.OutlookPictures.UI;

namespace Melmeto.Products.OutlookPictures
{
    static class Program
    {
        /// <summary>
        /// Supplies only ReleaseFamily; reading ReleaseId or TrialDisabled throws
        /// NotSupportedException.
        /// </summary>
        public class ReleaseInfo : IProductReleaseInfo
        {

            public System.Guid ReleaseId
            {
                get { throw new System.NotSupportedException(); }
            }

            public string ReleaseFamily
            {
                get { return "Melmeto Outlook Photos"; }
            }

            public bool TrialDisabled
            {
                get { throw new System.NotSupportedException(); }
            }
        }

        public static ResourceManager DirectResources { get; private set; }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ToolStripManager.Renderer = new Office2007Renderer(); //Use the standard outlook colours
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Runs before anything else reads settings, so values carried over by Upgrade are
            // already in place.
            UpgradeSettings();

            Information.SetReleaseInfo(new ReleaseInfo());


            // Without a directory entry for the current user the application ends after the
            // message.
            if (CanRunApplication())
            {
                // The protocol binding is disposed only after Application.Run returns, so opres:
                // URLs resolve for the whole session.
                using (var protocol = MelmetoPluggableProtocol.BindProtocol("opres"))
                {
                    // Set before Application.Run because PictureWrapper.SetSilhouetteImage reads
                    // silhouettes from it; the resource keys use %20 for spaces.
                    DirectResources = new ResourceManager("Melmeto.Products.OutlookPhotos.g", typeof(Program).Assembly);
                    protocol.AddResource("opres:banner.htm", DirectResources, @"resources/offline%20banner/banner.htm");
                    protocol.AddResource("opres:banner.css", DirectResources, @"resources/offline%20banner/banner.css");
                    protocol.AddResource("opres:images/160-generic-2012.gif", DirectResources, @"resources/offline%20banner/images/160-generic-2012.gif");

                    Application.Run(new ProgramApplicationContext());
                }
            }
        }

        #region Application startup

        private static bool CanRunApplication()
        {
            var result = false;
            if (LocalDirectoryEntry.Me() == null)
            {
                MelmetoMessageBox.Show(
                    "You are not logged on to an Active Directory domain. Outlook Photos requires connection to an Active Directory domain.\n\nClick OK to close the application.",
                    "Melmeto Outlook Photos");
            }
            else
            {
                result = true;
            }
            return result;
        }

        private static void UpgradeSettings()
        {
            var settings = Settings.Default;
#pragma warning disable 612,618
            // FirstRun stays true until Upgrade has copied the previous settings; it is cleared
            // here but not saved in this method.
            if (settings.FirstRun)
            {
                settings.Upgrade();
                settings.FirstRun = false;
            }
#pragma warning restore 612,618
        }

        class ProgramApplicationContext : ApplicationContext
        {
            private readonly ADBrowser m_Browser;
            private readonly ISplashFormManager m_SplashManager;

            public ProgramApplicationContext()
            {
                // The splash is created before the browser, so it is on screen while ADBrowser is
                // constructed.
                m_SplashManager =
                    SplashManager.ShowForm<ISplashForm>(TimeSpan.Zero, () => new SplashScreen(), TimeSpan.FromSeconds(3));
                
                m_SplashManager.BeforeDurationComplete += HandleSplashBeforeDurationComplete;
                // Mono's text drawing (libgdiplus over Pango) is not safe across threads, and the
                // splash measures text while its window is made: the browser is built once the
                // splash thread has made its window and turned to its message loop.
                while (m_SplashManager.SplashForm == null || !m_SplashManager.SplashForm.Form.IsHandleCreated)
                    System.Threading.Thread.Sleep(50);
                m_SplashManager.SplashForm.Form.Invoke(new MethodInvoker(delegate { }));
                m_Browser = new ADBrowser();
                m_Browser.Shown += m_Browser_Shown;

                m_SplashManager.Wait();
                // Making the browser MainForm ends the message loop when the browser closes.
                MainForm = m_Browser;
            }

            private void HandleSplashBeforeDurationComplete(object sender, System.ComponentModel.CancelEventArgs e)
            {
                // Cancels the splash's end while the browser is missing or hidden.
                e.Cancel = m_Browser == null || !m_Browser.Visible;
            }

            private void m_Browser_Shown(object sender, System.EventArgs e)
            {
                // Unsubscribes first so the splash is disposed only once even if Shown fires
                // again.
                m_Browser.Shown -= m_Browser_Shown;
                m_SplashManager.Dispose();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // The browser is disposed together with the context.
                    m_Browser.Dispose();
                }

                base.Dispose(disposing);
            }
        }
        #endregion Application startup


    }
}
