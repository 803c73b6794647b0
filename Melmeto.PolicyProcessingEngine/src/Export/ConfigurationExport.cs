/*
 * Declares two export contracts: IConfigurationExport moves data to or from a Stream or an
 * AbstractFolder, optionally through an IPayloadHandlerFactory, and has a settable
 * IncludeInUseOnly switch, while IConfigurationExportEx is a stream-only variant that also reports
 * a label, a settable file name and whether it is required or universal.
 */
using System.IO;
using Melmeto.Compression.FileSystem;

namespace Melmeto.PolicyProcessingEngine.Export
{
    /// <summary>
    /// Provides export capabilities to classes that support them.
    /// </summary>
    public interface IConfigurationExport
    {
        void ExportData(Stream stream);
        void ExportData(AbstractFolder folder);
        void ExportData(Stream stream, IPayloadHandlerFactory payloadHandlerFactory);
        void ExportData(AbstractFolder folder, IPayloadHandlerFactory payloadHandlerFactory);
        /// <summary>
        /// Stream imports take an explicit size argument, which stream exports do not.
        /// </summary>
        void ImportData(Stream stream, int size);
        void ImportData(AbstractFolder folder);
        void ImportData(Stream stream, int size, IPayloadHandlerFactory payloadHandlerFactory);
        void ImportData(AbstractFolder folder, IPayloadHandlerFactory payloadHandlerFactory);
        bool IncludeInUseOnly { set; get;}
    }

    public interface IConfigurationExportEx
    {
        string Label { get; }
        string FileName { set; get; }
        void ExportData(Stream stream);
        void ImportData(Stream stream);
        bool Required { get; }
        bool Universal { get; }
    }
}
