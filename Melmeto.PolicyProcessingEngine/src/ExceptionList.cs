/*
 * A ConditionList for policy exceptions that treats an empty list as valid and offers only
 * non-universal condition declarations.
 */
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
	public class ExceptionList : ConditionList
	{
		#region Public Methods

		public override ValidationResult ValidateConditions(PPEProperty property)
		{
			if (this.Count > 0)
			{
				return base.ValidateConditions(property);
			}
			else
			{
				// With no conditions the result is Valid, titled Policy Exceptions, with the
				// property's information text.
				return property.CreateValidationResult(Validity.Valid, this.Title,
					property.InformationText);
			}
		}

		public override void AddDeclarations(PPEObjectCollection<ConditionDeclaration> declarations, PPEObjectCollection<ConditionDeclaration> declarations2)
		{
			// Entries are keyed by Id, so a declaration in declarations2 replaces one with the
			// same Id from the first set; declarations2 may be null.
			ConditionDeclarations.Clear();
			ConditionConfiguration config;
			foreach (ConditionDeclaration declaration in declarations)
			{
				config = declaration.CreateConfiguration();
				if (!(config is IUniversalConditionConfiguration))
					ConditionDeclarations[declaration.Id] = declaration;
			}
			if (declarations2 != null)
			{
				foreach (ConditionDeclaration declaration2 in declarations2)
				{
					config = declaration2.CreateConfiguration();
					if (!(config is IUniversalConditionConfiguration))
						ConditionDeclarations[declaration2.Id] = declaration2;
				}
			}
		}

		#endregion

		#region Protected Properties

		protected override string Title
		{
			get { return "Policy Exceptions"; }
		}

		#endregion
	}
}
