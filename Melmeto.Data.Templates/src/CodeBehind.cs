using System;
using System.Collections.Generic;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// What a template's generated class is built against: the assemblies it references (by file
    /// name) and its base classes (full type names, the imprint type first).
    /// </summary>
    [Serializable]
    public class CodeBehind : ICloneable
    {
        private List<string> _referencedAssemblies = new List<string>();
        private List<string> _bases = new List<string>();

        public List<string> ReferencedAssemblies
        {
            get { return _referencedAssemblies; }
            set { _referencedAssemblies = value; }
        }

        public List<string> Bases
        {
            get { return _bases; }
            set { _bases = value; }
        }

        public object Clone()
        {
            CodeBehind other = new CodeBehind();
            other.ReferencedAssemblies.AddRange(ReferencedAssemblies);
            other.Bases.AddRange(Bases);
            return other;
        }
    }
}
