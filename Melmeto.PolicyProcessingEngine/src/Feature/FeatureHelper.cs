using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine.Feature
{
	/// <summary>
	/// Runs upgrade, repair or install across every feature of a host, in the host's order; the
	/// first failure stops the rest.
	/// </summary>
	public static class FeatureHelper
	{
		#region Public Interface

		/// <summary>
		/// Calls all of our features to upgrade, if necessary.
		/// </summary>
		public static void UpgradeFeature(IPPEFeatureHost parent)
		{
			foreach (Feature feature in parent.Features)
			{
				feature.DoUpgrade();
			}
		}

		/// <summary>
		/// Repairs all features that are available.
		/// </summary>
		public static void RepairFeature(IPPEFeatureHost parent)
		{
			foreach (Feature feature in parent.Features)
			{
				feature.DoRepair();
			}
		}

		/// <summary>
		/// Installs all features that are available
		/// </summary>
		public static void InstallFeature(IPPEFeatureHost host)
		{
			foreach (Feature feature in host.Features)
			{
				feature.DoInstall();
			}
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Retrieves a collection of features for the specified conditions.
		/// </summary>
		/// <param name="declaration">Root Declaration</param>
		/// <param name="parent">Parent UI object</param>

		public static IList<Feature> GetFeatures(MelmetoDeclaration declaration, IPPEFeatureHost parent)
		{
			// Only providers that exist, support this host and return a declaration give a
			// feature; each one is built with its configuration loaded.
			List<Feature> features = new List<Feature>();

			foreach (FeatureProviderDeclaration featureProviderDeclaration in declaration.FeatureProviderDeclarations)
			{
				IPPEFeatureProvider provider = featureProviderDeclaration.Provider;

				if (provider != null && IsSupported(provider, parent))
				{
					FeatureDeclaration featureDeclaration = provider.FindFeature(parent);

					if (featureDeclaration != null)
					{
						features.Add(new Feature(parent, featureDeclaration));
					}
				}
			}

			return features;
		}

		/// <summary>
		/// Retrieves a collection of feature declarations for the specified conditions.
		/// </summary>
		/// <param name="declaration">Root Declaration</param>
		/// <param name="parent">Parent UI object</param>
		public static PPEObjectCollection<FeatureDeclaration> GetFeatureDeclarations(MelmetoDeclaration declaration, IPPEFeatureHost parent)
		{
			PPEObjectCollection<FeatureDeclaration> features = new PPEObjectCollection<FeatureDeclaration>();

			foreach (FeatureProviderDeclaration featureProviderDeclaration in declaration.FeatureProviderDeclarations)
			{
				IPPEFeatureProvider provider = featureProviderDeclaration.Provider;

				if (provider != null && IsSupported(provider, parent))
				{
					FeatureDeclaration featureDeclaration = provider.FindFeature(parent);

					if (featureDeclaration != null)
					{
						features.Add(featureDeclaration);
					}
				}
			}

			return features;
		}

		/// <summary>
		/// Location and Visibility are flag sets matched against the host. DontCare falls back to
		/// Visibility; any shared bit counts as support.
		/// </summary>
		public static bool IsSupported(IPPEFeatureProvider provider, IPPEFeatureHost parent)
		{
			if (provider.Location == FeatureVisibility.None)
			{
				return ((provider.Visibility & parent.SupportedFeatureVisibility) != 0);
			}

			return ((provider.Location & parent.SupportedFeatureVisibility) != 0);
		}

		#endregion
	}
}
