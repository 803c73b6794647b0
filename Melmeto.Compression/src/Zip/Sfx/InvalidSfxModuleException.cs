/*
 * Exception type derived from ZipException, thrown with a fixed default message or a
 * caller-supplied one.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    public class InvalidSfxModuleException : ZipException
    {
        private const string m_defaultMessage = "The binary could was not recognized as an Xceed SFX binary.";

        public InvalidSfxModuleException()
            : base("The binary could was not recognized as an Xceed SFX binary.")
        {
        }

        public InvalidSfxModuleException(string message)
            : base(message)
        {
        }
    }
}
