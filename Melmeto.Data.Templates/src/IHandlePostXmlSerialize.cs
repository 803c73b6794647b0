/*
 * Declares one parameterless callback, PostXmlSerialize, for implementing types.
 */
namespace Melmeto.Data.Templates
{
    public interface IHandlePostXmlSerialize
    {
        void PostXmlSerialize();
    }
}
