/*
 * Holds a policy's list of conditions, the declarations those conditions may be built from, and
 * the Any/All style logic that joins them. Conditions added to the list are given its Parent, and
 * later changes to Policy or Parent are pushed to every condition already held. Add enforces that
 * a universal condition, one whose configuration is an IUniversalConditionConfiguration, never
 * shares the list with others. Validation runs through the Valid property, which validates each
 * child itself and reports the worst result. AddDeclarations must fill ConditionDeclarations
 * before OnDeserialize runs, because deserialization looks each condition's declaration up by Id.
 */
namespace Melmeto.PolicyProcessingEngine
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	public class ConditionList : PPEObjectCollection<Condition>
	{
		/// <summary>
		/// Keys for the two properties this list defines with DefineProperty and reads back through
		/// Properties; the new modifier hides the base type's member of the same name.
		/// </summary>
		new public struct PropertyNames
		{
			public static readonly string ConditionLogic = "Conditions.Logic";
			public static readonly string Valid = "Conditions.Valid";
		}

		private Policy _policy;
		private Condition _parent;
		/// <summary>
		/// Keyed by declaration Id, so a later declaration with the same Id replaces an earlier
		/// one.
		/// </summary>
		private Dictionary<Guid, ConditionDeclaration> _conditionDeclarations = new Dictionary<Guid, ConditionDeclaration>();

		protected override void DefineProperties()
		{
			base.DefineProperties();

			DefineProperty(PropertyNames.ConditionLogic, typeof(Logic), Logic.Any);
			// ValidateConditions is the validator for this property, so the list's validity is
			// worked out here and not by the base collection, since ValidityAggregator returns
			// true.
			DefineProperty(PropertyNames.Valid, typeof(bool), false, ValidateConditions);

            ObjectAdded += ConditionList_ObjectAdded;
        }

        /// <summary>
        /// Runs for Add, AddRange and Insert whenever the base raises ObjectAdded, so each new
        /// condition learns its parent and owning list.
        /// </summary>
        void ConditionList_ObjectAdded(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            (eventArgs.Object as Condition).Parent = Parent;
            (eventArgs.Object as Condition).ConditionList = this;
        }

		public override object Clone()
		{
			// The clone receives the same Policy, Parent and declaration objects, copied entry by
			// entry under their Ids.
			ConditionList conditionList = base.Clone() as ConditionList;
			conditionList.Policy = Policy;
			conditionList.Parent = Parent;
			foreach(ConditionDeclaration conditionDeclaration in ConditionDeclarations.Values)
			{
				conditionList.ConditionDeclarations[conditionDeclaration.Id] = conditionDeclaration;
			}

			return conditionList;
		}

		[XmlIgnore]
		public Policy Policy
		{
			get
			{
				return _policy;
			}
			// Setting the policy also sets it on every condition now held; conditions added
			// afterwards do not get it from this setter.
			set
			{
				_policy = value;

				foreach(Condition condition in this)
				{
					condition.Policy = Policy;
				}
			}
		}

		[XmlIgnore]
		public Condition Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;

				foreach(Condition condition in this)
				{
					condition.Parent = Parent;
				}
			}
		}      

		/// <summary>
		/// Builds a configuration for each declaration in turn and returns the first declaration
		/// whose configuration is universal, or null when there is none.
		/// </summary>
		private ConditionDeclaration UniversalConditionDeclaration
		{
			get
			{
				foreach (ConditionDeclaration declaration in ConditionDeclarations.Values)
				{
					ConditionConfiguration configuration = declaration.CreateConfiguration();
					if (configuration is IUniversalConditionConfiguration)
					{
						return declaration;
					}
				}

				return null;
			}
		}

		private ConditionConfiguration UniversalConditionConfiguration
		{
			get
			{
				foreach (ConditionDeclaration declaration in ConditionDeclarations.Values)
				{
					ConditionConfiguration configuration = declaration.CreateConfiguration();
					if (configuration is IUniversalConditionConfiguration)
					{
						return configuration;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Replaces every condition with one built from the universal declaration;
		/// ValidateConditions passes this method along with its no-condition warning.
		/// </summary>
		public void NoConditionAcceptor()
		{
            if(Count > 0)
            {
                Clear();
            }

			Add(new Condition(UniversalConditionDeclaration, Policy));
		}

		/// <summary>
		/// No declarations means nothing can be chosen, so the result is Valid. An empty list is
		/// Invalid when no universal declaration exists, otherwise a Warn. In every other case each
		/// condition adds its results to one dictionary, and the first Invalid result found wins,
		/// then the first Warn, else Valid.
		/// </summary>
		public virtual ValidationResult ValidateConditions(PPEProperty property)
		{
			if(ConditionDeclarations.Count == 0)
			{
				return property.CreateValidationResult(Validity.Valid);
			}

			if(Count == 0)
			{
				ConditionConfiguration conditionConfiguration = UniversalConditionConfiguration;
				if(conditionConfiguration == null)
				{
					// in this case there are no universal conditions - therefore you cannot do this
					return property.CreateValidationResult(Validity.Invalid);
				}

				IUniversalConditionConfiguration universalConditionConfiguration = conditionConfiguration as IUniversalConditionConfiguration;
				return property.CreateValidationResult(Validity.Warn, universalConditionConfiguration.NoConditionWarning, NoConditionAcceptor);
			}

			Dictionary<PPEProperty, ValidationResult> validationResults = new Dictionary<PPEProperty, ValidationResult>();

			foreach(Condition condition in this)
			{
				condition.Validate(validationResults);
			}

			foreach(ValidationResult validationResult in validationResults.Values)
			{
				if(validationResult.Validity == Validity.Invalid)
				{
					return validationResult;
				}
			}

			foreach(ValidationResult validationResult in validationResults.Values)
			{
				if(validationResult.Validity == Validity.Warn)
				{
					return validationResult;
				}
			}

			return property.CreateValidationResult(Validity.Valid, Title, property.InformationText);
		}

		protected virtual string Title
		{
			get
			{
				return "Policy Conditions";
			}
		}

		[XmlIgnore]
		public Dictionary<Guid, ConditionDeclaration> ConditionDeclarations { get { return _conditionDeclarations; } }

		public ConditionList()
		{
		}

		/// <summary>
		/// A universal item clears the list before it is added, and a normal item clears a list
		/// whose only entry is universal. For example, [U] plus A gives [A], and [A, B] plus U
		/// gives [U].
		/// </summary>
		public override void Add(Condition item)
		{
			if(item.Configuration is IUniversalConditionConfiguration)
			{
				//Universal Condition - Clear The Conditions List.
				Clear();
			}
			else
			{
				//See If There Is A Universal Condition In The Match List
				if(Count == 1)
				{
					if(this[0].Configuration is IUniversalConditionConfiguration)
					{
						//The Only Condition Is A Universal Condition - Clear The Conditions
						Clear();
					}
				}
			}
			base.Add(item);
		}

		public Logic Logic
		{
			get
			{
				return (Logic)Properties[PropertyNames.ConditionLogic].Value;
			}
			set
			{
				Properties[PropertyNames.ConditionLogic].Value = value;
			}
		}

		/// <summary>
		/// Returning true stops the base Validate from visiting children; ValidateConditions
		/// validates them instead.
		/// </summary>
		protected override bool ValidityAggregator
		{
			get
			{
				return true;
			}
		}

		public override void OnDeserialize()
		{
			foreach(Condition condition in this)
			{
				// Throws KeyNotFoundException when the condition's DeclarationId is not among
				// ConditionDeclarations.
				condition.Declaration = ConditionDeclarations[condition.DeclarationId];
				condition.Policy = Policy;
			}

			base.OnDeserialize();
		}

		/// <summary>
		/// Returns the first condition whose DeclarationId matches the declaration's Id, or null
		/// when none does.
		/// </summary>
		public Condition GetConditionOfType(ConditionDeclaration conditionDeclaration)
		{
			foreach(Condition condition in this)
			{
				if(condition.DeclarationId == conditionDeclaration.Id)
				{
					return condition;
				}
			}

			return null;
		}

		/// <summary>
		/// Replaces all declarations with those from the first collection, then the second, so on a
		/// shared Id the second collection's declaration wins; declarations2 may be null.
		/// </summary>
		public virtual void AddDeclarations(PPEObjectCollection<ConditionDeclaration> declarations, PPEObjectCollection<ConditionDeclaration> declarations2)
		{
			ConditionDeclarations.Clear();

			foreach(ConditionDeclaration conditionDeclaration in declarations)
			{
				ConditionDeclarations[conditionDeclaration.Id] = conditionDeclaration;
			}

			if(declarations2 != null)
			{
				foreach(ConditionDeclaration conditionDeclaration in declarations2)
				{
					ConditionDeclarations[conditionDeclaration.Id] = conditionDeclaration;
				}
			}

		}
	}
}
