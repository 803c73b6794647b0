using System.Runtime.InteropServices;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// The creatable COM name of the ADSI NameTranslate object: `new NameTranslateClass()` creates it,
    /// and it is used through this interface. Windows only (ADSI); elsewhere creating it fails.
    /// </summary>
    [ComImport]
    [Guid("B1B272A3-3625-11D1-A3A4-00C04FB950DC")]
    [CoClass(typeof(NameTranslateClass))]
    internal interface NameTranslate : IADsNameTranslate
    {
    }
}
