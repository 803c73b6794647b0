/*
 * Date range page of the automatic reply wizard: it reuses PolicyDateRangePanel, whose schedule
 * controls the designer hides, and gives its own wizard name and description from resources.
 */
using Melmeto.Console;
using Melmeto.Console.Elements;
namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    public partial class DateRangePage : PolicyDateRangePanel
    {
        public DateRangePage()
        {
        }

        public override void Initialize()
        {
            InitializeComponent();
            base.Initialize();
        }

        public override string WizardDescription
        {
            get
            {
                return Resources.Strings.wizardDescriptionDateRange;
            }
        }

        public override string WizardName
        {
            get
            {
                return Resources.Strings.wizardTitleDateRange;
            }
        }
    }
}
