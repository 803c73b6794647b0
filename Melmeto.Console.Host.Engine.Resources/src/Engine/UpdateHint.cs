// Own engine code: the console's panel update hints, written from the callers.
namespace Melmeto.Console
{
    /// <summary>
    /// Tells a panel why the console asks it to fill its controls from the configuration.
    /// </summary>
    public enum UpdateHint
    {
        DefaultUIUpdate,
        Load,
        Redraw,
        Refresh,
    }
}
