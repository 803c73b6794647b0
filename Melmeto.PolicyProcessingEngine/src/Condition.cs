/*
 * Binds a ConditionDeclaration to a configuration and a list of sub-conditions, the last two held
 * in the PPEObject property table. The Declaration and Policy setters both pass data on to the
 * sub-condition list, so that property must be defined before either is set. DoUpgrade steps a
 * configuration built by an older declaration version through each later version until it reaches
 * the current one.
 */
using System;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine
{
	[Serializable]
	public class Condition : PPEObject
	{
		#region Properties

		private ConditionDeclaration _declaration;
		private Condition _parent;
		private ConditionList _conditionList;
		/// <summary>
		/// Serialized copy of the declaration's Id, since Declaration itself is excluded from XML;
		/// the Declaration setter keeps the two in step.
		/// </summary>
		private Guid _declarationId;
		private Policy _policy;

		/// <summary>
		/// Copies the policy and declaration references onto the clone and re-points the clone's
		/// configuration at the clone, so that the configuration does not report back to this
		/// condition.
		/// </summary>
		public override object Clone()
		{
			Condition condition = (Condition)base.Clone();

			condition.Policy = this.Policy;
			condition.Declaration = this.Declaration;
			condition.Configuration.Condition = condition;

			return condition;
		}

		#endregion Properties

		#region Constructors

		public Condition() {}

		#endregion Constructors

		#region Methods

		protected override void DefineProperties()
		{
			DefineProperty(PropertyNames.SubConditions, typeof(ConditionList), new ConditionList());
			this.Conditions.Parent = this;
		}

		[XmlIgnore]
		public Condition Parent
		{
			get { return this._parent; }
			set { this._parent = value; }
		}

		/// <summary>
		/// Finds the legacy declaration whose configuration type matches the one held, by creating
		/// a throwaway configuration from each. With no match, the current version is assumed.
		/// Example: if legacy versions 1 and 2 exist and the held configuration came from version
		/// 1, this returns 1.
		/// </summary>
		private int GetConfigurationVersion()
		{
			ConditionDeclaration declaration = this.Declaration.LegacyDeclarations.Find(delegate(ConditionDeclaration item)
			                                                                            {
			                                                                            	return item.CreateConfiguration().GetType() == this.Configuration.GetType();
			                                                                            });

			if (declaration == null)
			{
				declaration = this.Declaration;
			}

			return declaration.Version;
		}

		private ConditionDeclaration GetLegacyDeclaration(int version)
		{
			return this.Declaration.LegacyDeclarations.Find(delegate(ConditionDeclaration item)
			                                                {
																return item.Version == version;
															});
		}

		/// <summary>
		/// Runs only when the held configuration's type differs from the current declaration's.
		/// Each step passes the previous configuration to the next version's constructor. From
		/// version 1 with current version 3, step 2 uses legacy declaration 2 and step 3 uses the
		/// current declaration.
		/// </summary>
		private void UpgradeConfiguration()
		{
			if (this.Configuration.GetType() != this.Declaration.CreateConfiguration().GetType())
			{
				int version = GetConfigurationVersion();

				for (int loop = version + 1; loop <= this.Declaration.Version;loop ++)
				{
					if (loop == this.Declaration.Version)
					{
						this.Configuration = this.Declaration.CreateConfiguration(this.Configuration);
					}
					else
					{
						this.Configuration = this.GetLegacyDeclaration(loop).CreateConfiguration(this.Configuration);
					}
				}
			}
		}

		public void DoUpgrade()
		{
			this.UpgradeConfiguration();
		}

		[XmlIgnore]
		public ConditionList ConditionList
		{
			get { return this._conditionList; }
			set { this._conditionList = value; }
		}

		#region Constructors

		/// <summary>
		/// The declaration must be set before the configuration is created from it, and the
		/// configuration points back at this condition before the policy is set.
		/// </summary>
		public Condition(ConditionDeclaration declaration, Policy policy)
		{
			this.Declaration = declaration;
			Configuration = Declaration.CreateConfiguration();
			Configuration.Condition = this;

			this.Policy = policy;
		}

		#endregion Constructors

		#region Properties

		[XmlIgnore]
		public Policy Policy
		{
			get { return this._policy; }
			set
			{
				this._policy = value;
				this.Conditions.Policy = this.Policy;
			}
		}

		public ConditionList Conditions
		{
			get { return Properties[PropertyNames.SubConditions].Value as ConditionList; }
		}

		[XmlIgnore]
		public ConditionDeclaration Declaration
		{
			get { return this._declaration; }
			set
			{
				this._declaration = value;
				this._declarationId = this.Declaration.Id;
				this.Conditions.AddDeclarations(this.Declaration.ConditionDeclarations, null);
			}
		}

		public Guid DeclarationId
		{
			get { return this._declarationId; }
			set { this._declarationId = value; }
		}

		public ConditionConfiguration Configuration
		{
			get { return Properties[PropertyNames.Configuration].Value as ConditionConfiguration; }
			set
			{
				// The first assignment defines the property with the value's runtime type, so the
				// value must not be null then; later assignments only replace the value.
				if (IsPropertyDefined(PropertyNames.Configuration))
				{
					Properties[PropertyNames.Configuration].Value = value;
				}
				else
				{
					DefineProperty(PropertyNames.Configuration, value.GetType(), value);
				}
			}
		}

		#endregion Properties

		#region Property Names

		public struct PropertyNames
		{
			public static string Configuration = "Condition.Configuration";
			public static string SubConditions = "Condition.SubConditions";
		}

		#endregion Property Names
		
		#endregion Methods

		/// <summary>
		/// The configuration's back-reference to its condition is XmlIgnore, so it is restored here
		/// before the base handling runs.
		/// </summary>
		public override void OnDeserialize()
		{
			this.Configuration.Condition = this;
			base.OnDeserialize();
		}
	}
}
