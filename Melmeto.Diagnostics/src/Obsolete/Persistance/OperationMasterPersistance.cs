/*
 * Declares one delegate per event of the obsolete operation query; each takes a sender and plain
 * EventArgs, so handlers receive no query data.
 */
namespace Melmeto.Diagnostics.Obsolete.Persistance
{
  public delegate void QueryStartedHandler(object sender, System.EventArgs args);
  public delegate void QueryCompleteHandler(object sender, System.EventArgs args);
  public delegate void QueryCountChangedHandler(object sender, System.EventArgs args);
  public delegate void QueryExceptionHandler(object sender, System.EventArgs args);
  public delegate void QueryPausedChangedHandler(object sender, System.EventArgs args);
}
