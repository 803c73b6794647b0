/*
 * Defines the SFX variable names as constants, in pairs. Each public name is a word in angle
 * brackets, and it sits next to an internal code made of a percent sign and one letter. The
 * ProgramGroupItemList.Add documentation says these bracketed names may appear in the fileToOpen
 * string, along with environment variables. The class holds only these constants and an empty
 * public constructor.
 */
using Melmeto.Compression.Utils;

namespace Melmeto.Compression.Zip.Sfx
{
  /// <summary>
  /// Contains well known SFX variables that can and will be used in certain ZIP file self-extractor properties.
  /// </summary>
  public sealed class Variables
  {
    #region Constants

    /// <summary>
    /// The public bracketed strings are compile-time constants. Callers that reference them have
    /// the text copied into their own assemblies, so editing a value here has no effect on them
    /// until they are rebuilt.
    /// </summary>
    public const string ErrorNumber                   = "<ErrorNumber>";
    /// <summary>
    /// The internal access modifier keeps the percent-letter codes visible only inside this
    /// assembly. Code outside it only ever sees the bracketed names.
    /// </summary>
    internal const string ErrorNumberForSfx           = "%e";
    public const string DiskNumber                    = "<DiskNumber>";
    internal const string DiskNumberForSfx            = "%n";
    public const string DestinationFile               = "<DestinationFile>";
    internal const string DestinationFileForSfx       = "%f";
    public const string DestinationFolder             = "<DestinationFolder>";
    internal const string DestinationFolderForSfx     = "%d";
    public const string SfxFolder                     = "<SfxFolder>";
    internal const string SfxFolderForSfx             = "%e";
    public const string WindowsFolder                 = "<WindowsFolder>";
    internal const string WindowsFolderForSfx         = "%w";
    public const string SystemFolder                  = "<SystemFolder>";
    internal const string SystemFolderForSfx          = "%s";
    public const string TempFolder                    = "<TempFolder>";
    internal const string TempFolderForSfx            = "%t";
    public const string RandomFolder                  = "<RandomFolder>";
    internal const string RandomFolderForSfx          = "%r";
    public const string ProgramFilesFolder            = "<ProgramFilesFolder>";
    internal const string ProgramFilesFolderForSfx    = "%p";
    public const string SystemDrive                   = "<SystemDrive>";
    internal const string SystemDriveForSfx           = "%v";
    #endregion Constants

    #region Constructors
    // ***********************************************************************************************		
    public Variables()
    {
    }
    #endregion Constructors
  }
}
