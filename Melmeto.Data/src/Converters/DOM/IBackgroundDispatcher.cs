/*
 * Abstracts how a piece of work is handed off for background execution.
 */
using System;

namespace Melmeto.Data.Converters.DOM
{
    internal interface IBackgroundDispatcher
    {
        void Dispatch(Action dispatchAction);
    }
}
