using System;
using System.Collections.Generic;
using Melmeto.DirectoryServices;
using Melmeto.Diagnostics;
using Melmeto.Compression;
using System.Xml.Serialization;



namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// It implements the one of the PPE Objects - the preference - which holds
    /// the preference collection (list) for both the copied and the working Melmeto images.
    /// </summary>
	public class Preferences : PPEObject
	{
		#region Constructors

		public Preferences()
		{
			this._preferences = new PPEObjectCollection<Preference>();
		}

		public Preferences(MelmetoConfiguration melmetoConfiguration)
		{
			this._preferences = new PPEObjectCollection<Preference>();
			MelmetoConfiguration = melmetoConfiguration;
		}

		#endregion Constructors

		#region Methods

		protected override void DefineProperties()
		{
		}

        /// <summary>
        /// This method is used to include the preference to the preference collection (list)
        /// </summary>
		public void AddGlobalPreferenceToCollection(Preference preference)
		{
			// Keyed by name, so a later preference with the same name replaces the earlier one.
			_properties[preference.Name] = preference;
		}

        /// <summary>
        /// This method adds specific user preference items to the preference collection.
        /// </summary>
		public void AddUserPreferenceToCollection(Preference preference)
		{
			// Only a user preference for the current user is taken in, and one with no user only
			// while there is no current user either. A preference that is not a UserPreference
			// throws on the null reference.
			UserPreference userpref = preference as UserPreference;
			if ((userpref.User == null && this.MelmetoConfiguration.ThisUser == null)
				||
				(userpref.User != null && userpref.User.Equals(this.MelmetoConfiguration.ThisUser)))
			{
				_properties[preference.Name] = preference;
			}
		}

        /// <summary>
        /// This method adds specific machine preferences to the preference collection.
        /// </summary>
		public void AddMachinePreferenceToCollection(Preference preference)
		{
			ComputerPreference machinepref = preference as ComputerPreference;
			// Only a preference for this computer is taken in; machine names are compared with
			// ordinal string equality.
			if (machinepref.MachineName == this.MelmetoConfiguration.ThisComputer)
			{
				_properties[preference.Name] = preference;
			}

		}

        /// <summary>
        /// This method checks whether the object has been modified or not, and then accordingly assigns the values 
        /// to modified properity of the preferences.
        /// </summary>
		public override bool Modified
		{
			get
			{
				return base.Modified;
			}
			set
			{
				base.Modified = value;
				// Clearing Modified also clears it on the preference list, while setting it does
				// not pass to the list.
				if (!this.Modified)
				{
					this.PreferenceList.Modified = false;
				}
			}
		}
        /// <summary>
        /// This object creates a new preference collection of preferences
        /// </summary>
		public void BuildNewPreferenceCollection()
		{
			// Adds a preference with the declared default value for each declaration that has no
			// entry yet, so it has to run after BuildLocalPreferenceCollection has entered the
			// stored preferences.
			foreach (PreferenceDeclaration preferenceDeclaration in this._declarations.Values)
			{
				if (!_properties.ContainsKey(preferenceDeclaration.Name))
				{
					Preference preference;
					// User and machine preferences are created for the current user and computer;
					// any other type becomes a plain Preference.
					if ((PreferenceType)preferenceDeclaration.PreferenceType == PreferenceType.User)
					{
						preference = new UserPreference(preferenceDeclaration, this.MelmetoConfiguration.ThisUser);
					}
					else if ((PreferenceType)preferenceDeclaration.PreferenceType == PreferenceType.Machine)
					{
						preference = new ComputerPreference(preferenceDeclaration, this.MelmetoConfiguration.ThisComputer);
					}
					else
					{
						preference = new Preference(preferenceDeclaration);
					}

					preference.Value = preferenceDeclaration.DefaultValue;

					_properties[preference.Name] = preference;
					_preferences.Add(preference);
				}
			}
		}

        /// <summary>
        /// This method creates a local preference collection.
        /// </summary>
		public void BuildLocalPreferenceCollection()
		{
			foreach (Preference preference in _preferences)
			{
				if ((PreferenceType)preference.Declaration.PreferenceType == PreferenceType.Global)
				{
					this.AddGlobalPreferenceToCollection(preference);
				}
				else if ((PreferenceType)preference.Declaration.PreferenceType == PreferenceType.User)
				{
					this.AddUserPreferenceToCollection(preference);
				}
				else if ((PreferenceType)preference.Declaration.PreferenceType == PreferenceType.Machine)
				{
					this.AddMachinePreferenceToCollection(preference);
				}
			}
		}

		#endregion Methods

		#region Properties

        /// <summary>
        /// This object represents the MelmetoConfiguration property which has 
        /// its values & declarations.
        /// </summary>
		[XmlIgnore]
		public MelmetoConfiguration MelmetoConfiguration
		{
			get { return _melmetoConfiguration; }
			set
			{
				// Replacing the configuration rebuilds the lookups: declarations are reloaded and
				// stored preferences are re-bound by name.
				this._melmetoConfiguration = value;
				this._declarations.Clear();
				this._properties.Clear();

				foreach (PreferenceDeclaration preferenceDeclaration in this.MelmetoConfiguration.Declaration.PreferenceDeclarations)
					_declarations[preferenceDeclaration.Name] = preferenceDeclaration;

				// Preferences without a matching declaration are gathered first and removed after
				// the loop, since the collection cannot change while it is being enumerated.
				List<Preference> preferencestoberemoved = new List<Preference>();
				foreach (Preference preference in _preferences)
				{
					PreferenceDeclaration declaration;
					if (_declarations.TryGetValue(preference.Name, out declaration))
					{
						preference.Declaration = _declarations[preference.Name];
					}
					else
					{
						preferencestoberemoved.Add(preference);
					}
				}

				_preferences.RemoveRange(preferencestoberemoved);


				// The order matters: stored preferences are entered first, then defaults fill only
				// the names still missing.
				BuildLocalPreferenceCollection();
				BuildNewPreferenceCollection();
			}
		}

        /// <summary>
        ///  This object contains the collection (list) of prefernece items.
        /// </summary>
		public PPEObjectCollection<Preference> PreferenceList
		{
			get
			{
				return _preferences;
			}
		}

        /// <summary>
        ///  This indexer returns the preference with the given name.
        /// </summary>
		public Preference this[string key]
		{
			get
			{
				// A name without an entry throws KeyNotFoundException.
				return _properties[key];
			}
		}

		#endregion Properties

		#region Fields

		private PPEObjectCollection<Preference> _preferences;
        private MelmetoConfiguration _melmetoConfiguration;
        /// <summary>
        /// Preferences that apply here, keyed by name; _preferences also holds user and machine
        /// entries for others.
        /// </summary>
        private Dictionary<string, Preference> _properties = new Dictionary<string, Preference>();
        private Dictionary<string, PreferenceDeclaration> _declarations = new Dictionary<string, PreferenceDeclaration>();
        #endregion Fields

	}
}
