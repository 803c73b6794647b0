using System;

namespace Melmeto.Common.Attributes
{
	/// <summary>
	/// The display order of a property: lower sequences come first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class SequenceAttribute : Attribute
	{
		public SequenceAttribute(int sequence)
		{
			Sequence = sequence;
		}

		public int Sequence { get; private set; }
	}
}
