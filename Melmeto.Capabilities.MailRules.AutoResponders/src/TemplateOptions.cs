/*
 * Stores an automatic reply policy's template choice as a persisted Guid and resolves it on demand
 * to a TemplateHolder from the template gallery, which is found by walking up the feature hosts
 * from the parent policy. Setting Template writes TemplateId, and any change to TemplateId clears
 * the cached holder so the next read resolves it again. Save clears the choice when auto reply is
 * disabled. CompleteClone gives a cloned policy its own renamed copy of the template.
 */
namespace Melmeto.Capabilities.MailRules.AutoResponders
{
	using Melmeto.Common.Gallery.Feature;
	using Melmeto.Connectors.MailRules;
	using Melmeto.Connectors.MailRules.Transport;
	using Melmeto.PolicyProcessingEngine;
	using Melmeto.PolicyProcessingEngine.Feature;
	using System;
	using System.Linq;
	using System.Xml.Serialization;

	public class TemplateOptions : ChildOption<AutoResponderCapabilityConfiguration>, ITemplateConsumer, IPPEClone, ISupportCachedProperties
	{
		#region Constructor

		public TemplateOptions() {}
		public TemplateOptions (AutoResponderCapabilityConfiguration parent) : base(parent) {}

		#endregion Constructor

		#region Properties

		private Configuration m_TemplateGallery;
		private TemplateHolder m_Template;

		internal Configuration TemplateGallery
		{
			get
			{
				// A gallery that was found is cached; if none is found, the field stays null and
				// the search runs again on the next read.
				if (m_TemplateGallery == null)
				{
					m_TemplateGallery = GetTemplateGallery(Parent.Policy);
				}

				return m_TemplateGallery;
			}
		}

		#endregion

		#region Property Definitions

		/// <summary>
		/// Recursive: checks this host's features for the gallery feature id, then repeats on
		/// host.Parent, returning null only after passing the topmost host.
		/// </summary>
		private static Configuration GetTemplateGallery(IPPEFeatureHost host)
		{
			// If host is not null, enumerate features
			if (host != null)
			{
				foreach (Melmeto.PolicyProcessingEngine.Feature.Feature feature in host.Features)
				{
					if (feature.Declaration.Id == Configuration.FeatureId)
					{
						return (Configuration)feature.Configuration;
					}
				}

				// If there was no gallery on the current level, move up
				return GetTemplateGallery(host.Parent);
			}

			// Host is null, return null
			return null;
		}

		protected override void DefineProperties ()
		{
			// The change callback drops the cached holder so Template resolves again from the new
			// id; Guid.Empty, the default, means no template.
			base.DefineProperty("TemplateOptions.TemplateId", typeof(Guid), Guid.Empty, null, null, delegate { m_Template = null; });
		}

		#endregion Property Definitions

		#region Custom Properties

		[XmlIgnore]
		public TemplateHolder Template
		{
			get
			{
				// Get template from id
				if (m_Template == null && TemplateId != Guid.Empty)
				{
					// The first category containing the id supplies the holder; if none does,
					// m_Template stays null and the lookup is retried on the next read.
					m_Template = (from category in TemplateGallery.Categories
					              where category.Templates.Contains(TemplateId)
					              select category.Templates[TemplateId]).FirstOrDefault();
				}

				return m_Template;
			}

			set
			{
				// The comparison goes through the getter, so an unresolved current template is
				// looked up first; assigning the same template leaves TemplateId untouched.
				if (Template != value)
				{
					TemplateId = value == null ? Guid.Empty : value.Id;
					// Writing TemplateId runs the change callback, which clears m_Template, so the
					// holder must be stored after that write.
					m_Template = value;
				}
			}
		}

		public Guid TemplateId
		{
			get { return (Guid) Properties[PropertyNames.TemplateId].Value; }
			set { Properties[PropertyNames.TemplateId].Value = value; }
		}

		#endregion Custom Properties

		#region Methods

		#region From Base Classes

		public override void Save ()
		{
			// Ensure that the template id is reset if the auto reply option is disabled
			if (Parent.AutoReplyOptions.Enabled == false && IsRevertObject == false)
			{
				Template = null;

				// Resetting Modified keeps this automatic clearing from leaving the option marked
				// as modified.
				Modified = false;
			}

			base.Save();
		}

		#endregion From Base Classes

		#region Implements ITemplateConsumer

		public bool IsTemplateInUse(Guid templateId)
		{
			return TemplateId == templateId;
		}

		#endregion

		#region Implements IPPEClone

		public void CompleteClone()
		{
			// If there's a template, make a copy and register it with the template library
			if (Template != null)
			{
				var clone = (TemplateHolder) Template.Clone();

				Template.Category.Templates.Add(clone);

				// Replace existing reference
				Template = clone;

				// Rename the template
				clone.Name = TemplateLibraryHelper.GenerateUniqueName(Template.Category, string.Format("Copy of {0}", clone.Name));
			}
		}

		#endregion

		#region Implements ISupportCachedProperties

		public void RequestCachedProperties(Categorizer categorizer)
		{
			//we only need to request properties from the selected template
			CachedPropertiesHelper.RequestCachedProperties(categorizer, Template);
			CachedPropertiesHelper.RequestCachedProperties<Templates.AutoResponseTemplate>(categorizer, this);
		}

		#endregion

		#endregion Methods

		#region PropertyNames

		public static class PropertyNames
		{
			public const string TemplateId = "TemplateOptions.TemplateId";
		}

		#endregion PropertyNames
	}
}
