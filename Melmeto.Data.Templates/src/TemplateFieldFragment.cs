using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// A fragment that writes one field of the imprint (a string or a date field): it keeps the
    /// field, shows its name in the designer and tells the imprint which property it reads.
    /// </summary>
    [Serializable]
    public abstract class TemplateFieldFragment : ReplaceableFragment, IHaveTemplateField
    {
        protected TemplateFieldFragment() { }

        protected TemplateFieldFragment(TemplateField field, PartBase part) : base(part)
        {
            Field = field;
            InsertableObject = field;
        }

        protected TemplateFieldFragment(TemplateFieldFragment other) : base(other)
        {
            Field = other.Field;
        }

        public TemplateField Field { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public TemplateField TemplateField
        {
            get { return Field; }
        }

        public override string EditorDisplayName
        {
            get
            {
                if (Field != null && !string.IsNullOrEmpty(Field.DisplayName))
                    return Field.DisplayName;
                return base.EditorDisplayName;
            }
        }

        /// <summary>The imprint's property for the field, recorded as used by the compiled template.</summary>
        protected PropertyInfo CompileUsedProperty(TemplateCompiler compiler)
        {
            PropertyInfo property = Field.GetProperty(compiler.ImprintType);
            if (property == null)
                throw new InvalidOperationException(string.Format("The field {0} is not a property of {1}", Field.Name, compiler.ImprintType));
            compiler.AddUsedProperty(property);
            return property;
        }

        /// <summary>In the designer a field shows as its name in braces, in its style.</summary>
        public override void Render(IMelmetoTextWriter writer)
        {
            CharacterStyle.Render(writer);
            RenderDisplayNameForEditor(writer);
            CharacterStyle.Unrender(writer);
        }

        public override void PreRenderFinal(RenderedImprint imprint)
        {
            PropertyInfo property = Field == null ? null : Field.PropInfo;
            if (property != null && !imprint.UsedProperties.Contains(property))
                imprint.UsedProperties.Add(property);
        }
    }
}
