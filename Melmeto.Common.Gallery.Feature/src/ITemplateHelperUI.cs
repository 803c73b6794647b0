/*
 * Declares one interface with three members that any implementation must supply for interacting
 * with the user.
 */
namespace Melmeto.Common.Gallery.Feature
{
    public interface ITemplateHelperUI
    {
        void ShowMessage(string message, string title);
        bool ConfirmMessage(string message, string title);
        bool Silent { get; }
    }
}
