/*
 * Serializable base for event arguments such as ApplicabilityCheckEventArgs, adding no members to
 * EventArgs.
 */
using System;

namespace Melmeto.Common
{
    [Serializable]
    public class MelmetoEventArgs : EventArgs
    {
        public MelmetoEventArgs()
            : base()
        {
        }
    }
}
