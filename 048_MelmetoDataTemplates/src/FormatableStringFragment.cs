using System;
using System.CodeDom;
using System.Reflection;

namespace Melmeto.Data.Templates
{
    /// <summary>A field of the imprint, written through the output writer (so it is escaped for the format).</summary>
    [Serializable]
    public class FormatableStringFragment : ReplaceableFragment
    {
        public FormatableStringFragment() { }

        public FormatableStringFragment(TemplateField field, PartBase part)
        {
            Field = field;
            Part = part;
        }

        public TemplateField Field { get; set; }

        public override void Compile(TemplateCompiler compiler)
        {
            PropertyInfo property = Field.GetProperty(compiler.ImprintType);
            if (property == null)
                throw new InvalidOperationException(string.Format("The field {0} is not a property of {1}", Field.Name, compiler.ImprintType));
            compiler.AddUsedProperty(property);
            compiler.Statements.Add(
                new CodeMethodInvokeExpression(
                    new CodeVariableReferenceExpression(compiler.OutputName), "Write",
                    new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), property.Name)));
        }

        public override object Clone()
        {
            return new FormatableStringFragment(Field, Part);
        }
    }
}
