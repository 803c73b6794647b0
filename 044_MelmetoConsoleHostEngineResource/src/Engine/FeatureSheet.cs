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
            if (Owner.Configuration == null || Owner.Configuration.ConfigurationPanels == null)
                return;
            foreach (Control control in Owner.Configuration.ConfigurationPanels)
            {
                PagePanel<Feature> panel = control as PagePanel<Feature>;
                if (panel != null)
                    AddPanel(panel);
            }
        }
    }
}
