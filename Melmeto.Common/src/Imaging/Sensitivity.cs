/*
 * Lists five sensitivity steps, from VeryLow at 0 to VeryHigh at 4, each with a localized
 * description key.
 */
namespace Melmeto.Common.Imaging
{
	#region enum Sensitivity
	public enum Sensitivity
	{
		[LocalizedEnumDescription(typeof(Sensitivity), "Sensitivity_VeryLow_EnumDescription")]
		VeryLow,
		[LocalizedEnumDescription(typeof(Sensitivity), "Sensitivity_Low_EnumDescription")]
		Low,
		/// <summary>
		/// The resource key names Normal, so this key differs from the member name Medium.
		/// </summary>
		[LocalizedEnumDescription(typeof(Sensitivity), "Sensitivity_Normal_EnumDescription")]
        Medium,
		[LocalizedEnumDescription(typeof(Sensitivity), "Sensitivity_High_EnumDescription")]
		High,
		[LocalizedEnumDescription(typeof(Sensitivity), "Sensitivity_VeryHigh_EnumDescription")]
		VeryHigh
	}
	#endregion
}
