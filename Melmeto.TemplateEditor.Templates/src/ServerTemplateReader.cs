/*
 * Writes a template's edited details back into its zip archive as a newly built XML manifest.
 * SaveDetails wraps the disk file at Path in a ZipArchive, turns Details into manifest bytes
 * through NewTemplateManifest, and stores those bytes under the current version folder through the
 * base class helpers.
 */
using System;
using System.IO;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;

namespace Melmeto.TemplateEditor.Templates
{
    public class ServerTemplateReader : TemplateReader
    {
        public ServerTemplateReader()
        {
        }

        public ServerTemplateReader(string templatePath)
            : base(templatePath)
        {
        }

        /// <summary>
        /// Saves the current template details to the file.
        /// </summary>
        public void SaveDetails()
        {
            AbstractFile abstractFile = new DiskFile(Path);
            ZipArchive archive = new ZipArchive(abstractFile);

            // The manifest is built fresh from Details, so members that Details does not carry,
            // such as Description and CompiledTypeName, are left at their TemplateManifest
            // defaults in the bytes written.
            byte[] manifestBytes = NewTemplateManifest(Details.DisplayName, Details.Category, Details.Product, Details.Local);

            TemplateReader.WriteArchiveBytes(archive,
                TemplateReader.VersionedFilename(CurrentVersionFolder, TemplateManifestFilePath),
                manifestBytes);
        }

        /// <summary>
        /// Each save sets ReadOnly to false and DateModified to the current UTC time, and Product
        /// is stored as its integer value.
        /// </summary>
        private byte[] NewTemplateManifest(string displayName, string category, Products product, bool local)
        {
            var manifest = new TemplateManifest
            {
                DisplayName = displayName,
                Category = category,
                ReadOnly = false,
                DateModified = DateTime.UtcNow,
                Product = (int)product,
                Local = local
            };

            using (MemoryStream stream = new MemoryStream())
            {
                manifest.Serialize(new StreamWriter(stream));
                // ToArray returns every byte written to the stream, whatever its current position.
                return stream.ToArray();
            }
        }
    }
}
