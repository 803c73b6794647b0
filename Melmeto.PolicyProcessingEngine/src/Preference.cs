/*
 * Holds one named preference value in its own PPEProperty and marks itself Modified whenever that
 * property changes. The constructor also sets NoBubbleModify and NoBubbleContentChanged on the
 * inherited object. XmlInclude lets XmlSerializer read and write the user and computer subclasses
 * through this type. ComputerPreference adds a machine name.
 */
using System;

using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine
{
    [XmlInclude(typeof(UserPreference))]
    [XmlInclude(typeof(ComputerPreference))]
    public class Preference : PPEObject
    {
        private PreferenceDeclaration _declaration;
        private string _name;
        protected override void DefineProperties()
        {
        }
        private PPEProperty _property = new PPEProperty();

        /// <summary>
        /// Subscribes to the inner property here, so every constructor, including the one
        /// XmlSerializer uses, wires the Modified tracking.
        /// </summary>
        public Preference()
        {
            this.NoBubbleModify = true;
            this.NoBubbleContentChanged = true;
            this._property.PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(_property_PPEPropertyChanged);
        }

        void _property_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            this.Modified = true;
        }

        public Preference(PreferenceDeclaration declaration)
            : this()
        {
            this.Declaration = declaration;
        }

        public Object Value { get { return _property.Value; } set { _property.Value = value; } }
        public PPEProperty Property { get { return _property; } }

        public String Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        [XmlIgnore]
        public PreferenceDeclaration Declaration
        {
            get { return _declaration; }
            // Copies the declaration's name into both Name and the inner property's Name; a null
            // declaration makes the Name read throw NullReferenceException.
            set
            {
                this._declaration = value;
                this.Name = this.Declaration.Name;
                this.Property.Name = this.Declaration.Name;
            }
        }
    }

    public class ComputerPreference : Preference
    {
        private string _machineName;

        public ComputerPreference()
        {
        }

        public ComputerPreference(PreferenceDeclaration declaration, string machineName)
            : base(declaration)
        {
            this.MachineName = machineName;
        }

        public string MachineName
        {
            get { return _machineName; }
            set { _machineName = value; }
        }
    }

}
