using System;

namespace Melmeto.Common.Attributes
{
	/// <summary>
	/// Marks a property whose values are exclusive: only one of its standard values can be chosen.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ExclusiveValuesAttribute : Attribute
	{
		public ExclusiveValuesAttribute(bool exclusive)
		{
			Exclusive = exclusive;
		}

		public bool Exclusive { get; private set; }

		public override bool IsDefaultAttribute()
		{
			return !Exclusive;
		}
	}
}
