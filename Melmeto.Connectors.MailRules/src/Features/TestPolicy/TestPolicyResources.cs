/*
 * Supplies the icon and captions that the console shows for the mail rules test policy feature:
 * its node name and icon, plus a caption and icon for each of three tabs, the test input tab, the
 * pipeline results tab and the message results tab. Every value is read from the shared Strings
 * and Icons resources on each access.
 */
using System.Drawing;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
    public class TestPolicyResources : FeatureResourcesBase<TestPolicyResources>
    {
        public override Icon Icon
        {
            get { return Icons.PolicyTester; }
        }

        public override string NodeName
        {
            get { return Strings.captionTestPolicyMailRules; }
        }

        public string TestTabCaption
        {
            get { return Strings.captionTestPolicyTestTab; }
        }

        public Icon TestTabIcon
        {
            get { return Icons.PolicyTester; }
        }

        public string PipelineResultsTabCaption
        {
            get { return Strings.captionTestPolicyPipelineResultsTab; }
        }

        public Icon PipelineResultsTabIcon
        {
            get { return Icons.PolicyTesterDiagram; }
        }

        public string MessagesResultsTabCaption
        {
            get { return Strings.captionTestPolicyMailResultsTab; }
        }

        public Icon MessagesResultsTabIcon
        {
            get { return Icons.MailOut; }
        }
    }
}
