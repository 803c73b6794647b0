/*
 * A list of labeled fields that also holds an owning part and a field layout; the copy constructor
 * keeps the same Part reference and Layout but clones each field, so the two lists share no
 * fields.
 */
using System;
using Melmeto.Data.Converters;
using System.Collections.Generic;

namespace Melmeto.Data.Templates.Components
{
	[Serializable]
	public class LabeledFieldCollection : List<LabeledField>, ICloneable
	{
		public LabeledFieldCollection(PartBase part)
		{
			Part = part;
		}

		public LabeledFieldCollection(LabeledFieldCollection other)
		{
			Layout = other.Layout;
			Part = other.Part;
			foreach (LabeledField field in other)
				Add(field.Clone() as LabeledField);
		}

		public PartBase Part { get; set; }
		public ListOfFields.FieldLayout Layout { get; set; }

		#region Implementation of ICloneable

		public object Clone()
		{
			return new LabeledFieldCollection(this);
		}

		#endregion
	}
}
