/*
 * Writes a picture's stored bytes to a file in an OutlookPictures folder under the user's temp
 * path, creating the folder on demand, and exposes the resulting path. The extension comes from
 * the source format or the chosen output format, and characters not allowed in file names are
 * replaced.
 */
using System;
using System.IO;

using Melmeto.Common.Extensions;
using Melmeto.Common.UI;

namespace Melmeto.Products.OutlookPictures
{
    public class TempFile
    {
        /// <summary>
        /// Shared by every instance; the folder is created only when a file name is built.
        /// </summary>
        private static string _rootPath = Path.Combine(Path.GetTempPath(), "OutlookPictures");
        public static string RootPath { get { return _rootPath; } }

        private string _filePath = string.Empty;
        public string FilePath { get { return _filePath; }  private set { _filePath = value; } }

        public TempFile(string name, PictureWrapper image, ImageFormatsAvailiable saveFileAs)
        {
            try
            {
                // Decodes the stored bytes, not a render, so no resizing, greyscale or badge is
                // applied.
                using (var wrappedImage = System.Drawing.Image.FromStream(image.BackingStream))
                if (saveFileAs == ImageFormatsAvailiable.Original)
                {
                    var originalFormat = wrappedImage.RawFormat.GetName();

                    _filePath = GetFileName(name, originalFormat);
                    wrappedImage.Save(_filePath, wrappedImage.RawFormat);
                }
                else
                {
                    // The enum name becomes the extension, and every choice other than PNG is
                    // encoded as JPEG.
                    _filePath = GetFileName(name, saveFileAs.ToString());
                    wrappedImage.Save(_filePath, saveFileAs == ImageFormatsAvailiable.PNG ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            catch(Exception e)
            {
                // FilePath stays empty if decoding failed, but holds the intended path if only the
                // save failed.
                ExceptionMessageBox.Show(e);
            }
        }

        private string GetFileName(string name, string saveFileAs)
        {
            CreateTempFolder();

            var fileNameNoPath = string.Empty;

            fileNameNoPath = string.Format("{0}.{1}", name, saveFileAs);

            // Example: name "Sales/EU" with PNG becomes "Sales_EU.PNG" inside the temp folder.
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                if (fileNameNoPath.Contains(invalid.ToString()))
                {
                    fileNameNoPath = fileNameNoPath.Replace(invalid.ToString(), "_");
                }
            }

            return Path.Combine(_rootPath, fileNameNoPath);
        }

        private static void CreateTempFolder()
        {
            if (!Directory.Exists(_rootPath))
            {
                Directory.CreateDirectory(_rootPath);
            }
        }
    }
}
