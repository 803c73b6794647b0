/*
 * Read-only contract exposing two culture names as strings, for formatting and for language.
 */
namespace Melmeto.Common
{
    public interface IMelmetoRuntimeSettings
    {
        string FormattingCulture { get; }
        string LanguageCulture { get; }
    }
}
