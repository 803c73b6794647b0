/*
 * Declares two [Flags] enums whose members combine bitwise; each Default is itself a combination,
 * so the kind Default is 4 | 1 | 2 = 7.
 */
using System;

namespace Melmeto.Common.Annotations
{
	[Flags]
	public enum ImplicitUseKindFlags
	{
		Default =
			InstantiatedWithFixedConstructorSignature |
			Access |
			Assign,

		Access = 1,

		Assign = 2,

		InstantiatedWithFixedConstructorSignature = 4,

		InstantiatedNoFixedConstructorSignature = 8
	}

	[Flags]
	public enum ImplicitUseTargetFlags
	{
		Default = Itself,

		Itself = 1,

		Members = 2,

		WithMembers = Itself | Members,
	}
}
