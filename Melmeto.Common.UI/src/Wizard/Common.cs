/*
 * Wizard contracts: an interface for pages that supply their own size, and enums with fixed
 * integer values for button actions and page modes.
 */
using System.Drawing;

namespace Melmeto.Common.UI.Wizard
{
    public interface ICustomWizardPageSize
    {
        Size CustomPageSize
        {
            get;
        }
    }
    public enum ControlActions : int
    {
        Help = 0,
        Back = 1,
        Next = 2,
        Finish = 3,
        Cancel = 4,
        // A close action of its own: the wizard form's Close button, which ends the wizard as Finish does.
        Close = 5,
        // Other names callers use for the same actions.
        Previous = Back,
        Forward = Next,
        NextButton = Next,
        NextClicked = Next,
        FinishButton = Finish,
        FinishClicked = Finish
    }

    public enum WizardPageMode : int
    {
        Standard = 0,
        Title = 1,
        Finish = 2
    }
}
