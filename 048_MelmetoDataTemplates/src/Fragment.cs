using System;
using System.Collections.Generic;

namespace Melmeto.Data.Templates
{
    /// <summary>A piece of a template part; compiles itself into the template's Render methods.</summary>
    [Serializable]
    public abstract class Fragment : ICloneable
    {
        /// <summary>The part this fragment belongs to.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public PartBase Part { get; set; }

        public abstract void Compile(TemplateCompiler compiler);

        public abstract object Clone();
    }

    /// <summary>A fragment that can stand in a part's fragment list.</summary>
    [Serializable]
    public abstract class ReplaceableFragment : Fragment
    {
    }

    /// <summary>Fixed text written as it is.</summary>
    [Serializable]
    public class ConstantFragment : ReplaceableFragment
    {
        public ConstantFragment() { }

        public ConstantFragment(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public override void Compile(TemplateCompiler compiler)
        {
            compiler.CompileBaseWriterConstant(Text);
        }

        public override object Clone()
        {
            return new ConstantFragment(Text);
        }
    }

    /// <summary>A list of fragments.</summary>
    [Serializable]
    public class FragmentCollection<T> : List<T> where T : Fragment
    {
        public FragmentCollection() { }

        public FragmentCollection(IEnumerable<T> fragments) : base(fragments) { }
    }
}
