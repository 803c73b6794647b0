using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Data.Templates.Specialized;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Tests.OutlookSettings
{
	/// <summary>
	/// The Outlook settings product as the tests set it up: its own declaration (bin/Products/OutlookSettings) with its
	/// data under a temp folder, and a signature policy for the Sales Team group as the console makes one.
	/// </summary>
	internal static class OutlookProduct
	{
		public static readonly Guid GroupsConditionId = new Guid("5acc21f8-e168-5ab8-8b19-35aa91e8c509");

		public static XmlDocument Declaration(string baseFolder)
		{
			var document = new XmlDocument();
			document.Load(PolicyEngine.ProductDeclaration.Path("OutlookSettings"));
			document.DocumentElement["BaseFolder"].InnerText = baseFolder;
			return document;
		}

		public static MelmetoConfiguration Configuration(string name)
		{
			XmlDocument document = Declaration(Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N")));
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(document.OuterXml)))
				return MelmetoConfiguration.Create(MelmetoDeclaration.Create(stream));
		}

		public static Connector Connector(MelmetoConfiguration configuration)
		{
			return configuration.Connectors[Melmeto.Connectors.OutlookSettings.Implementation.ConnectorGuid];
		}

		/// <summary>A groups condition of the policy for the Sales Team.</summary>
		public static void AddSalesTeamCondition(Connector connector, Policy policy)
		{
			var groups = new Condition(connector.Declaration.ConditionDeclarations[GroupsConditionId], policy);
			((Melmeto.Connectors.OutlookSettings.Conditions.Groups.Configuration)groups.Configuration).Groups.Add(
				Melmeto.DirectoryServices.LocalDirectoryEntry.Create("CN=Sales Team,OU=Sales,DC=melmeto,DC=test", Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation.RequiredProperties));
			policy.Conditions.Add(groups);
		}

		/// <summary>
		/// A signature template of the given text in the connector's gallery (saved in the template library when
		/// <paramref name="save"/>), and the "Sales" signature policy for the Sales Team that uses it.
		/// </summary>
		public static Policy AddSalesSignaturePolicy(Connector connector, string text, bool save)
		{
			var gallery = (Configuration)connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
				.First(f => f.Declaration.Id == Melmeto.Common.Gallery.Feature.Configuration.FeatureId).Configuration;
			var category = new Category("Signatures");
			gallery.Categories.Add(category);
			var holder = new TemplateHolder("Sales signature");
			category.Templates.Add(holder);
			var template = (SignatureTemplate)gallery.FindTemplate(holder.Id).GalleryEntry;
			SignatureTemplate parts = TemplateHelper<SignatureTemplate>.ConstructTemplateFromTextString(text);
			template.HtmlPart = parts.HtmlPart;
			template.RtfPart = parts.RtfPart;
			template.PlainTextPart = parts.PlainTextPart;
			if (save)
				holder.Serialize(false);
			Capability capability = connector[Melmeto.Connectors.OutlookSettings.Signatures.Implementation.SignatureCapabilityId];
			Policy policy = capability.Settings.CreatePolicy("Sales");
			AddSalesTeamCondition(connector, policy);
			capability.Policies.Add(policy);
			((Melmeto.Connectors.OutlookSettings.Signatures.Configuration1)policy.Configuration).Template = holder;
			policy.CompleteCreation();
			return policy;
		}
	}
}
