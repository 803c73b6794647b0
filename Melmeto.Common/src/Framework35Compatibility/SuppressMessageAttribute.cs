namespace Melmeto.Common.Framework35Compatibility.System.Diagnostics.CodeAnalysis
{
	using global::System;
	using global::System.Diagnostics;

	/// <summary>
	/// Suppresses a code analysis rule for the element it is on; kept only in CODE_ANALYSIS builds.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
	[Conditional("CODE_ANALYSIS")]
	public sealed class SuppressMessageAttribute : Attribute
	{
		public SuppressMessageAttribute(string category, string checkId)
		{
			Category = category;
			CheckId = checkId;
		}

		public string Category { get; private set; }
		public string CheckId { get; private set; }
		public string Justification { get; set; }
		public string MessageId { get; set; }
		public string Scope { get; set; }
		public string Target { get; set; }
	}
}
