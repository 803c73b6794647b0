/*
 * Reports whether a directory, such as the template share root, exists.
 */
using System.IO;

namespace Melmeto.TemplateEditor.Templates
{
    class UncHelpers
    {
        public static bool ShareExists(string dirPath)
        {
            return new DirectoryInfo(dirPath).Exists;
        }
    }
}
