using System.Management.Automation.Runspaces;
using System.Management.Automation;
using System.Collections.Generic;
using System.Collections;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Implemented by objects that load and save their state through a PowerShell runspace.
    /// </summary>
    internal interface IPowershellSerializer
    {
        /// <summary>
        /// The deep flag extends loading or saving beyond this object. On save, modifiedOnly limits
        /// what is written.
        /// </summary>
        void PSLoad(Runspace runspace, bool deep, Operation operation);
        void PSSave(Runspace runspace, bool modifiedOnly, bool deep, Operation operation);
        /// <summary>
        /// Preload and Presave are preparation hooks named for the load and save steps.
        /// </summary>
        void Preload();
        void Presave();
        void Postload();
        void Postsave();
        /// <summary>
        /// These are the PowerShell snap-ins the runspace must have for PSLoad and PSSave.
        /// </summary>
        IEnumerable<string> RequiredSnapIns { get; }
    }
}
