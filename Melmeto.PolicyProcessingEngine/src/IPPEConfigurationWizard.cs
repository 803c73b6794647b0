using System.Collections.Generic;
using Melmeto.Diagnostics;
using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Defines an interface for a capability to implement custom console/policy configuration wizards.
    /// </summary>
    public interface IPPEConfigurationWizard
    {
        /// <summary>
        /// Shows the wizard to the user.
        /// </summary>
        /// <returns></returns>
        DialogResult Show();

        /// <summary>
        /// Gets a value indicating whether [launch console].
        /// </summary>
        /// <value><c>true</c> if [launch console]; otherwise, <c>false</c>.</value>
        bool LaunchConsole { get; }

        /// <summary>
        /// Gets or sets the configuration manager.
        /// </summary>
        /// <value>The configuration manager.</value>
        IPPEConfigurationManager ConfigurationManager { get; set; }
    }

    /// <summary>
    /// Provides additional configuration wizard results.
    /// </summary>
    public interface IPPEConfigurationWizard2 : IPPEConfigurationWizard
    {
        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>The result.</value>
        ConfigurationWizardResult Result { get; }
    }

    /// <summary>
    /// Implemented by capabilities providing configuration for universal conditions.
    /// </summary>
    public interface IUniversalConditionConfiguration
    {
        /// <summary>
        /// Gets the name of the warning issued if the policy has no conditions.
        /// </summary>
        /// <value>The warning.</value>
        string NoConditionWarning { get; }
    }
}

namespace Melmeto.PolicyProcessingEngine.UI
{
    /// <summary>
    /// Provides the headings of the condition builder dialogs.
    /// </summary>
    public interface IConditionBuilderResources
    {
        /// <summary>
        /// Gets the heading for the condition builder dialog.
        /// </summary>
        /// <value>The condition builder heading.</value>
        string ConditionBuilderHeading { get; }

        /// <summary>
        /// Gets the heading for the exception builder dialog.
        /// </summary>
        /// <value>The exception builder heading.</value>
        string ExceptionBuilderHeading { get; }

        /// <summary>
        /// Gets the heading for the universal condition builder dialog.
        /// </summary>
        /// <value>The universal condition builder heading.</value>
        string UniversalConditionBuilderHeading { get; }
    }

    /// <summary>
    /// Communicates that a wizard is to be contained in a large node during
    /// the console setup process.
    /// </summary>
    public interface IContainableWizard
    {
        /// <summary>
        /// Gets the console setup pages for manual configuration.
        /// </summary>
        /// <returns></returns>
        IEnumerable<Melmeto.Common.UI.Wizard.WizardPage> GetPages();
    }
}
