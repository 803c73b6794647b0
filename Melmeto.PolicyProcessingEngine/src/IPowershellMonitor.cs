/*
 * Declares paired Monitor and Unmonitor calls, with Monitoring as a read-only state flag.
 */
namespace Melmeto.PolicyProcessingEngine
{
    public interface IPowershellMonitor
    {
        void Monitor();
        void Unmonitor();
        bool Monitoring { get;}
    }
}
