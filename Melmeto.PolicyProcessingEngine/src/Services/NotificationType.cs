/*
 * Two kinds of notification: configuration changing and configuration changed.
 */
namespace Melmeto.PolicyProcessingEngine.Services
{
    public enum NotificationType
    {
        ConfigurationChanging,
        ConfigurationChanged
    }
}
