/*
 * Declares a handler that gathers files and folders, aggregates them into or disaggregates them
 * from a zip folder, and checks for or extracts single entries by key; only Disaggregate returns a
 * success flag, while ExtractFile and ExtractFolder return strings.
 */
using System.Collections.Generic;
using Melmeto.Compression.FileSystem;

namespace Melmeto.PolicyProcessingEngine.Export
{
    /// <summary>
    /// Handles the files and folders carried as payload of a configuration export.
    /// </summary>
    public interface IPayloadHandler
    {
        void AddFile(string file);
        void AddFolder(string folder);
        void Aggregate(string zipFolder);
        bool ContainsFile(string key);
        bool ContainsFolder(string key);
        bool Disaggregate(string zipFolder);
        string ExtractFile(string key);
        string ExtractFolder(string key);
        string ImportLocation { get; set; }
        void NukePayload(string zipFolder);
        IEnumerable<string> GetFiles();
        IEnumerable<string> GetFolders();
    }
}
