/*
 * Property sheet for a rules provider, captioned with the provider's title and showing its icon at
 * 24 by 24.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    using System.Drawing;

    using Melmeto.Console.Elements;
    using Melmeto.Common.UI;

    /// <summary>
    /// The Sheet.  Contains the configuration panels of the rules provider.
    /// </summary>
    public class ProviderSheet : Sheet<RulesProvider>
    {
        public override Image Image
        {
            get 
            {
                Size size = new Size(24, 24);
                return IconLibrary.ToBitmap(Owner.Icon, size);
            }
        }

        /// <summary>
        /// Always opens on the first tab; any value set is ignored.
        /// </summary>
        public override int DefaultTab { get { return 0; } set { } }

        protected override string Caption
        {
            get { return Owner.Title; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Adds each panel the provider returns, in list order; SenderFilteringRulesProvider
            // builds a new list on every read.
            foreach (PagePanel<RulesProvider> panel in Owner.ConfigurationPanels)
            {
                AddPanel(panel);
            }
        }
    }
}
