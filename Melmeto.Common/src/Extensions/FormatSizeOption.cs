/*
 * Names the unit choices for size formatting, with Default as value zero.
 */
namespace Melmeto.Common.Extensions
{
	#region FormatSizeOption EBM
	public enum FormatSizeOption
	{
		Default,
		Byte, 
		Kilobyte, 
		Megabyte
	}
	#endregion
}
