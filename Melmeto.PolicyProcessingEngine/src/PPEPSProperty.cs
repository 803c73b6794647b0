/*
 * Base property type that carries get and set cmdlets, both DoNothing unless overridden.
 */
namespace Melmeto.PolicyProcessingEngine
{
    public class PPEPSProperty : PPEProperty
    {
        #region PS commands

        public virtual PPEPSCmd GetCmdlet
        {
            get { return PPEPSCmd.DoNothing; }
        }

        public virtual PPEPSCmd SetCmdlet
        {
            get { return PPEPSCmd.DoNothing; }
        }

        #endregion //PS commands
    }
}
