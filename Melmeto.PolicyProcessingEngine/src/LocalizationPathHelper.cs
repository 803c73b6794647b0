/*
 * Finds a culture-specific variant of a file by probing the disk. LocateFileForCulture tries a
 * culture subfolder and then a culture infix in the file name, first with the full culture name
 * and then with the two-letter language code. If no candidate exists, it falls back to the
 * original path.
 */
using System.IO;
using System.Globalization;

namespace Melmeto.PolicyProcessingEngine
{
    internal static class LocalizationPathHelper
    {
        #region Public methods

        public static bool CombineCultureInFileName(string directoryPath, string fileName, string extName, string cultureName, out string path)
        {
            // The extension keeps its leading dot, so strings, .xml and en-GB give
            // strings.en-GB.xml.
            path = Path.Combine(
                directoryPath, string.Format(CultureInfo.InvariantCulture,
                "{0}.{2}{1}", fileName, extName, cultureName));
            return File.Exists(path);
        }

        public static bool CombineCultureInPath(string directoryPath, string fileName, string extName, string cultureName, out string path)
        {
            path = Path.Combine(
                Path.Combine(
                    directoryPath,
                    cultureName),
                string.Format(CultureInfo.InvariantCulture,
                    "{0}{1}", fileName, extName));
            return File.Exists(path);
        }

        public static string LocateFileForCulture(string path, CultureInfo culture)
        {
            // Neutral cultures such as en skip probing entirely.
            if (culture.IsNeutralCulture)
            {
                return path;
            }

            string directoryPath = Path.GetDirectoryName(path);
            string fileName = Path.GetFileNameWithoutExtension(path);
            string extName = Path.GetExtension(path);

            string outPath;
            // For res\strings.xml and en-GB the probes are res\en-GB\strings.xml,
            // res\strings.en-GB.xml, res\en\strings.xml and then res\strings.en.xml; the first one
            // that exists wins.
            if (CombineCultureInPath(directoryPath, fileName, extName, culture.Name, out outPath)) 
            {
                return outPath;
            }

            if (CombineCultureInFileName(directoryPath, fileName, extName, culture.Name, out outPath)) 
            {
                return outPath;
            }

            if (CombineCultureInPath(directoryPath, fileName, extName, culture.TwoLetterISOLanguageName, out outPath)) 
            {
                return outPath;
            }

            if (CombineCultureInFileName(directoryPath, fileName, extName, culture.TwoLetterISOLanguageName, out outPath)) 
            {
                return outPath;
            }

            return path;
        }
        #endregion
    }
}
