using System;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// The text that stands for the line breaks of a multi-line field (e.g. a recipient list) when
    /// it is written on one line, unless the template sets its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LineBreakReplacementDefaultAttribute : Attribute
    {
        public LineBreakReplacementDefaultAttribute(string lineBreakReplacement)
        {
            LineBreakReplacement = lineBreakReplacement;
        }

        public string LineBreakReplacement { get; private set; }
    }

    /// <summary>Marks an integer field that counts from 1 (day of month, month, ...) rather than from 0.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OneBasedIntegerAttribute : Attribute
    {
    }
}
