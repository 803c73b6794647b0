/*
 * Describes a scenario by its texts, its panels and the assembly file and class name of the wizard
 * that runs it. CreateWizard builds that wizard by reflection for a given owner and binds it to
 * this declaration. Equality and hashing use only the inherited Id, so two declarations with the
 * same Id are equal even if their other fields differ.
 */
using System;
using System.Windows.Forms;

using Melmeto.PolicyProcessingEngine.UI;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Represents the declaration of a policy generation scenario.
    /// </summary>
    public class ScenarioDeclaration : PPEObject, IEquatable<ScenarioDeclaration>
    {
        #region Private Declarations
        /// <summary>
        /// Created at field initialization and exposed without a setter, so the collection is never
        /// null and callers change its contents in place.
        /// </summary>
        private PPEObjectCollection<PanelDeclaration> m_PanelDeclarations = new PPEObjectCollection<PanelDeclaration>();
        #endregion

		#region Constructors

        public ScenarioDeclaration()
		{
		}

		#endregion

		#region Properties

        public string Name { get; set; }
        public string Description { get; set; }
        public bool DescriptionScroll { get; set; }
        public string Title { get; set; }

        public string AssemblyFile { get; set; }
        public string Class { get; set; }

        public PPEObjectCollection<PanelDeclaration> PanelDeclarations
        {
            get { return m_PanelDeclarations; }
        }
         
        #endregion

		#region Methods

        protected override void DefineProperties()
        {
        }

        /// <summary>
        /// Passes the assembly file, the class name, the owner and a callback to ReflectionHelper;
        /// the callback calls Initialize with this declaration on the wizard it receives.
        /// </summary>
        public ScenarioWizard<T> CreateWizard<T>(T owner) where T : PPEObject
        {
            Action<ScenarioWizard<T>> initialize = delegate(ScenarioWizard<T> wizard)
                                                       {
                                                           wizard.Initialize(this);
                                                       };

            return ReflectionHelper.CreateInstance(AssemblyFile,
                                                   Class,
                                                   initialize,
                                                   owner);
        }

        #endregion

        #region IEquatable<ScenarioDeclaration> Members

        /// <summary>
        /// An object that is not a ScenarioDeclaration becomes null through "as", so the typed
        /// Equals returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as ScenarioDeclaration);
        }

        /// <summary>
        /// Hashes Id alone, which keeps it consistent with Equals comparing only Id.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public bool Equals(ScenarioDeclaration other)
        {
            return other != null && other.Id == Id;
        }

        #endregion
    }
}
