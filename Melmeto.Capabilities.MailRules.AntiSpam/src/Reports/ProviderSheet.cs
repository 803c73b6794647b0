/*
 * The property sheet a report provider node opens: the provider's report panels as tabs, headed by
 * its icon and title.
 */
using Melmeto.Common.UI;
using Melmeto.Console.Elements;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports
{
    public class ProviderSheet : Sheet<ReportProvider>
    {
        public override System.Drawing.Image Image
        {
            get { return IconLibrary.ToBitmap(Owner.Icon, new System.Drawing.Size(24, 24)); }
        }

        protected override string Caption
        {
            get { return Owner.Title; }
        }

        protected override void Initialize()
        {
            base.Initialize();

            foreach (PagePanel<ReportProvider> panel in Owner.ConfigurationPanels)
            {
                AddPanel(panel);
            }
        }
    }
}
