/*
 * Abstract base for a connector's user-configurable settings, held as PPEObject properties, with
 * an Enabled flag registered here and a UI panel that each subclass supplies. The owning
 * ConnectorDeclaration is not serialized. The copy constructor, Clone and
 * ConnectorDeclaration.CreateSettings set it, and Resources depends on it being set and
 * initialized. The install, repair, upgrade and commit or revert hooks do nothing unless
 * overridden.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
	#region ConnectorSettings (class)
	/// <summary>
	///  A connector has user configurable settings,
	///  and these are stored by a ConnectorSettings derived class.
	/// </summary>
	public abstract class ConnectorSettings : PPEObject
	{
		#region Public Methods

		public virtual void DoRepair()
		{
		}

		public virtual void DoUpgrade()
		{	
		}

		public virtual void DoInstall()
		{
		}

		private ConnectorResources _resource;

		public ConnectorResources Resources
		{
			get
			{
				// Fetched once through the declaration's root product adaptor and cached.
				// ConnectorDeclaration and its RootDeclaration, which
				// ConnectorDeclaration.Initialize assigns, must both be set before the first read.
				if (_resource == null)
				{
					_resource = ConnectorDeclaration.RootDeclaration.ProductAdaptorDeclaration.ProductAdaptor.
					                               GetConnectorResources(ConnectorDeclaration.Id);
				}
				return _resource;
			}
		}

		#endregion
		#region Empty Constructor
		public ConnectorSettings()
			: base()
		{
		}
		#endregion

		#region Copy Constructor
		public ConnectorSettings(ConnectorSettings other)
			: this()
		{
			this.ConnectorDeclaration = other.ConnectorDeclaration;
		}
		#endregion

		#region ConnectorDeclaration (property)
		[XmlIgnore]
		public ConnectorDeclaration ConnectorDeclaration
		{
			get;
			set;
		}
		#endregion

		#region Clone ()

		public override object Clone()
		{
			// The copy gets the same declaration reference as this object, so both share one
			// owner.
			ConnectorSettings copy = (ConnectorSettings)base.Clone();
			copy.ConnectorDeclaration = this.ConnectorDeclaration;
			return copy;
		}

		#endregion

		#region EditPanel (property)
		public abstract Control EditPanel
		{
			get;
		}
		#endregion

		#region DefineProperties ()
		/// <summary>
		///  derived classes should override this to define any properties
		///  that should be taken care of, including their corresponding
		///  validators
		/// </summary>
		protected override void DefineProperties()
		{
			// A subclass override that skips base.DefineProperties leaves no Enabled entry for the
			// Enabled accessor to read.
			this.DefineProperty(PropertyNames.Enabled, typeof(bool), true,
				new Validator(ValidateEnabled));
		}
		#endregion


		#region PropertyNames (struct)
		public struct PropertyNames
		{
			/// <summary>
			/// This key differs from the Enabled key in ConfigurationSettings, so the two flags are
			/// stored separately.
			/// </summary>
			public static readonly string Enabled = "Connector.Settings.Enabled";
		}
		#endregion


		#region Validators

		#region ValidateEnabled ()
		/// <summary>
		///  Validates the Enabled setting
		/// </summary>
		public ValidationResult ValidateEnabled(PPEProperty property)
		{
			// A disabled connector is a warning, never an error.
			if (this.Enabled)
				return property.CreateValidationResult(Validity.Valid);
			else
				return property.CreateValidationResult(Validity.Warn);
		}
		#endregion

		#endregion


		#region Properties
								  
		#region Enabled (property)
		public bool Enabled
		{
			get
			{
				return (bool)this.Properties[PropertyNames.Enabled].Value;
			}
			set
			{
				this.Properties[PropertyNames.Enabled].Value = value;
			}
		}
		#endregion

		#endregion

		public virtual void ConnectorCommitted()
		{
		}

		public virtual void ConnectorCommitting()
		{
		}

		public virtual void ConnectorReverting()
		{
		}

		public virtual void ConnectorReverted()
		{
		}
	}
	#endregion
}
