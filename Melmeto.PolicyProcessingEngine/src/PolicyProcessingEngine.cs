/*
 * Declares two plain data types. LegacyDeclaration pairs a PPEObject entity with a version number.
 * PanelDeclaration names an assembly file and a class, and CreatePanel creates an instance of that
 * class through ReflectionHelper.
 */
using System;
using Melmeto.PolicyProcessingEngine.Resources;
using Melmeto.Common;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace Melmeto.PolicyProcessingEngine
{
    public class LegacyDeclaration<T> where T : PPEObject
    {
        public T LegacyEntity
        {
            get;
            set;
        }

        public int Version
        {
            get;
            set;
        }
    }

    public class PanelDeclaration : PPEObject, IEquatable<PanelDeclaration>
    {
        protected override void DefineProperties()
        {
        }
        public string AssemblyFile { get; set; }
        public string Class { get; set; }
        public bool Hidden { get; set; }
        /// <summary>
        /// Creates an instance of the feature based on
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T CreatePanel<T>() where T : class
        {
            return ReflectionHelper.CreateInstance<T>(AssemblyFile, Class);
        }

        /// <summary>
        /// A null argument or an object that is not a PanelDeclaration compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as PanelDeclaration);
        }

        /// <summary>
        /// Equality and hashing both use only Id, so two declarations with the same Id but
        /// different AssemblyFile, Class or Hidden values are equal and hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public bool Equals(PanelDeclaration other)
        {
            return other != null && other.Id == Id;
        }
    }
}
