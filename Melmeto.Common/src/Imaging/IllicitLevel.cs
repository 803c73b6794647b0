/*
 * Lists image classification results. The first five carry localized description keys, while
 * Unmatched, Illicit and Criminal have none.
 */
namespace Melmeto.Common.Imaging
{
	#region enum IllicitLevel
	public enum IllicitLevel
	{
		[LocalizedEnumDescription(typeof(IllicitLevel), "IllicitLevel_Nothing_EnumDescription")]
		Nothing,
		[LocalizedEnumDescription(typeof(IllicitLevel), "IllicitLevel_Clean_EnumDescription")]
        Clean,
		/// <summary>
		/// The resource key says Suspected rather than Suspect, so the key does not follow the
		/// member name.
		/// </summary>
		[LocalizedEnumDescription(typeof(IllicitLevel), "IllicitLevel_Suspected_EnumDescription")]
		Suspect,
		[LocalizedEnumDescription(typeof(IllicitLevel), "IllicitLevel_Porn_EnumDescription")]
		Porn,
		[LocalizedEnumDescription(typeof(IllicitLevel), "IllicitLevel_Unsupported_EnumDescription")]
		ScanningNotSupported,
		// The levels the image analyzer's evidence records (027) also use.
		Unmatched,
		Illicit,
		Criminal
	}
	#endregion
}
