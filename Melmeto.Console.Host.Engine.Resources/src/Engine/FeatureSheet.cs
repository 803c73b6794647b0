using System.Windows.Forms;
using Melmeto.Console.Elements;
using Feature = Melmeto.PolicyProcessingEngine.Feature.Feature;

namespace Melmeto.Console
{
    /// <summary>
    /// A form the console shows a node's view in: panels find the view through it.
    /// </summary>
    public interface ISheet
    {
        Melmeto.ManagementConsole.View View { get; }
    }

    /// <summary>
    /// The property sheet of a feature (IPPEFeatureConfiguration.SheetType): the configuration's panels as tabs.
    /// </summary>
    public class FeatureSheet : Sheet<Feature>
    {
        protected override string Caption
        {
            get { return Owner.Declaration.Name; }
        }

        protected override void Initialize()
        {
            if (Owner.Configuration == null)
                return;
            PropertyTabAttribute[] tabs = PropertyTabsOf(Owner.Configuration.GetType());
            foreach (PropertyTabAttribute tab in tabs)
                if (tab.Name != PropertyTab.AboutTab)
                    AddPanel((PagePanel<Feature>)System.Activator.CreateInstance(tab.TabType));
            if (Owner.Configuration.ConfigurationPanels != null)
            {
                foreach (Control control in Owner.Configuration.ConfigurationPanels)
                {
                    PagePanel<Feature> panel = control as PagePanel<Feature>;
                    if (panel != null)
                        AddPanel(panel);
                }
            }
            foreach (PropertyTabAttribute tab in tabs)
                if (tab.Name == PropertyTab.AboutTab)
                    AddPanel((PagePanel<Feature>)System.Activator.CreateInstance(tab.TabType));
        }

        /// <summary>
        /// The [PropertyTab] tabs a feature configuration class names, General first.
        /// </summary>
        internal static PropertyTabAttribute[] PropertyTabsOf(System.Type configurationType)
        {
            PropertyTabAttribute[] tabs = (PropertyTabAttribute[])configurationType.GetCustomAttributes(typeof(PropertyTabAttribute), false);
            System.Array.Sort(tabs, (a, b) => (a.Name == PropertyTab.GeneralTab ? 0 : 1).CompareTo(b.Name == PropertyTab.GeneralTab ? 0 : 1));
            return tabs;
        }
    }
}
