/*
 * Supplies the settings object for the auto-responder capability. It adds one string-collection
 * property for reply separators, acts as the host for the gallery of auto-response templates, and
 * publishes a group of console actions that launch the scenario wizards. Most gallery work
 * (create, open, serialise, import, export) is passed to GalleryHelper along with this host and
 * the AutoResponseTemplate type. Editing instead opens an Editor dialog and saves the holder only
 * when the dialog returns OK. The capability's scenario declarations feed both the wizard factory
 * and the console action list, so both offer the same scenarios.
 */
namespace Melmeto.Capabilities.MailRules.AutoResponders
{
	using System;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml.Serialization;


	using Melmeto.Common.Gallery;
	using Melmeto.Common.Gallery.Feature;
	using Melmeto.Common.UI;
	using Melmeto.Connectors.MailRules.UI.Actions;
	using Melmeto.Console;
	using Melmeto.Console.Elements;
	using Melmeto.Data.Converters.DOM;
	using Melmeto.Data.Templates;
	using Melmeto.PolicyProcessingEngine;
	using Melmeto.PolicyProcessingEngine.Export;
	using Melmeto.PolicyProcessingEngine.Pipeline;
	using Melmeto.PolicyProcessingEngine.UI;
	using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
	using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
	using Melmeto.Capabilities.MailRules.AutoResponders.Templates.UI;
	using Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard;


	// This class defines the settings that are relevant to a configured instance of this capability.
	[XmlRoot("Settings")]
	public class AutoResponderCapabilitySettings : CapabilitySettings, ITemplateGalleryHost2, IConsoleActionClient
	{
		//
		// Properties that exist only for building a Settings and don't require serialisation
		// are held in private fields
		//

		private CapabilityResources _resources = new AutoResponderCapabilityResources();
		/// <summary>
		/// ItemType returns this value unchanged, and because the field is static readonly every
		/// instance reports the same GUID.
		/// </summary>
		private static readonly Guid s_ItemType = new Guid("{7A364AC6-988A-4AA8-A973-44855B987D75}");
		/// <summary>
		/// The DOMSplitter property builds and compiles this lazily and reuses it afterwards; as a
		/// private field it is not written by the XmlSerializer that the XmlRoot attribute targets.
		/// </summary>
		private DOMSplitter m_DOMSplitter; // transient member
		/// <summary>
		/// The scenario ActionGroup and every action that AddContextInsensitiveActions places in
		/// that group share this group identifier.
		/// </summary>
		private static readonly Guid s_ScenarioGroupId = new Guid("{564D5B93-50EE-4568-BBEE-3F8242673E74}");

		#region Constructor Etc

		public AutoResponderCapabilitySettings()
		{
		}

		/// <summary>
		/// Defines the properties for an AutoResponder
		/// </summary>
		protected override void DefineProperties()
		{
			// Base properties are defined first, then the reply-separator list is added under its
			// PropertyNames key.
			base.DefineProperties();

			// The default is an empty StringCollection rather than null, so the property always
			// starts with an enumerable value.
			DefineProperty( PropertyNames.ReplySeparator, typeof( StringCollection ), new StringCollection() );
		}

		/// <summary>
		/// Returns a PolicyWizardFactory to create the various Policy Wizards for this capability.
		/// Ideally one would not edit this but the IPPE should get the Policy Wizard Factory from
		/// its OBJECT declaration as defined on a capability. The object declaration is being removed
		/// in favor of something a bit more dynamic so for now, CapabilitySettings is defining the
		/// wizardsm and not IPPE.
		/// </summary>
		/// <param name="host"></param>
		/// <returns></returns>
		protected override IPolicyWizardFactory CreatePolicyWizardFactory(IPPEUIController host)
		{
			// The host argument is not used. The factory is built only from the capability's
			// scenario declarations, the same list that AddContextInsensitiveActions turns into
			// console actions.
			return new AutoResponderChooseScenarioWizardFactory(Capability.Declaration.Scenarios);
		}

		#endregion

		#region CapabilitySettings Overrides

		/// <summary>
		/// This field has been replaced by Resources override method. Unfortunately,
		/// Serializer complains if this field doesn't exist. Therefore, we simply
		/// return null here.
		/// </summary>
		override public Control EditPanel
		{
			get { return null; }
		}

		/// <summary>
		/// A CapabilitySettings must be able to provide a set of resources to the PPE so that
		/// the PPE can display the appropriate UI, provide descriptions and tooltips etc.
		/// </summary>
		override public CapabilityResources Resources
		{
			get { return _resources; }
		}

		public static class PropertyNames
		{
			/// <summary>
			/// DefineProperties registers the reply separator collection under this key.
			/// </summary>
			public const string ReplySeparator = "AutoResponderSettings.ReplySeparator";
			
		}

		#endregion

		#region ITemplateGalleryHost Members

		public DOMSplitter DOMSplitter
		{
			get
			{
				// The first access creates and compiles the splitter; later accesses return the
				// same compiled instance without compiling again.
				if(m_DOMSplitter == null)
				{
					m_DOMSplitter = new DOMSplitter();
					m_DOMSplitter.Compile();
				}

				return m_DOMSplitter;
			}
		}

		public IGalleryEntry CreateNewGalleryEntry(ITemplateMonikerProvider provider)
		{
			return GalleryHelper.CreateNewGalleryEntry(provider, this, typeof(AutoResponseTemplate));
		}

		public DialogResult EditGalleryEntry(TemplateHolder item, IWin32Window parentWindow)
		{
			DialogResult result = DialogResult.Cancel;

			using (Editor editor = new Editor())
			{
				
				// If the entry already has a moniker, it is reopened through OpenGalleryEntry with
				// the holder as moniker provider, and the result replaces the holder's entry
				// before the editor sees it.
				if(item.GalleryEntry.Moniker != null)
				{
                    item.GalleryEntry = OpenGalleryEntry(item, null);
				}
				// The entry is cast with as, so an entry that is not an AutoResponseTemplate
				// reaches the editor as null.
				result = editor.EditGalleryEntry(item.GalleryEntry as AutoResponseTemplate, parentWindow);

				// Only an OK result writes the holder back. Cancel or any other result leaves the
				// stored template as it was, and the dialog result is returned in every case.
				if (result == DialogResult.OK)
				{
					// A wait cursor is shown while serialisation runs and is restored when the
					// using block disposes it.
					using (new WaitCursor())
					{
						item.Serialize(true);
					}
				}
			}

			return result;
		}

		public void Export(TemplateHolder holder, String fileName, IPayloadHandlerFactory payloadHandlerFactory)
		{
			GalleryHelper.Export(holder, fileName, payloadHandlerFactory);
		}

		/// <summary>
		/// Behaves like the three-argument overload with a null payload handler factory; the Import
		/// pair below follows the same pattern.
		/// </summary>
		public void Export(TemplateHolder holder, String fileName)
		{
			GalleryHelper.Export(holder, fileName, null);
		}

		public string GalleryFolder
		{
			// The folder is looked up on the root declaration under a fixed function name, so it
			// is the same for every instance.
			get { return CapabilityDeclaration.RootDeclaration.GetFunctionFolder("Template Library"); }
		}

		public bool Import(TemplateHolder holder, String fileName, IPayloadHandlerFactory payloadHandlerFactory)
		{
			return GalleryHelper.Import(holder, fileName, payloadHandlerFactory);
		}

		public bool Import(TemplateHolder holder, String fileName)
		{
			return GalleryHelper.Import(holder, fileName, null);
		}

		public string ItemDescription
		{
			get { return "Auto Response Template"; }
		}

		public Guid ItemType
		{
			get { return s_ItemType; }
		}

		public IGalleryEntry OpenGalleryEntry(ITemplateMonikerProvider provider, ItemMoniker moniker)
		{
			return GalleryHelper.OpenGalleryEntry(provider, moniker, this, typeof(AutoResponseTemplate));
		}

		public void Serialize(TemplateHolder item, bool fUpdateIcon)
		{
			GalleryHelper.Serialize(item, this, fUpdateIcon);
		}

		/// <summary>
		/// The picture of the template, drawn by the connector's gallery host as it draws its own templates (the
		/// template designer's HTML preview).
		/// </summary>
		public Bitmap GetPreview(TemplateHolder holder)
		{
			return ((ITemplateGalleryHost2)Capability.Connector.Settings).GetPreview(holder);
		}

		#endregion

		#region IConsoleActionClient Members

		public void AddActions(ConsoleActionList actionList, PPEObject viewOwner)
		{
			// We have no specialize (context sensitive) actions; all our actions come from the ConsoleHelper
		}

		public void AddContextInsensitiveActions(ConsoleActionList actionList)
		{
			Connector connector = Capability.Connector;
			
			// Actions are first collected in a local list so the group id can be stamped on all of
			// them in one pass before they reach the caller's list.
			ConsoleActionList groupActions = new ConsoleActionList();

			// The group header uses the localised scenarios caption and the connector's icon.
			groupActions.Add(new ActionGroup(Melmeto.Capabilities.MailRules.AutoResponders.Resources.Strings.actionGroupScenarios, s_ScenarioGroupId, connector.Settings.Resources.Icon));
 
			// Adds one launch action per scenario, in declaration order. With three scenarios the
			// caller's list grows by four entries: the header plus three.
			foreach(ScenarioDeclaration decl in Capability.Declaration.Scenarios)
			{
				groupActions.Add(new LaunchScenarioWizardAction(decl, Capability));
			}

			// Each entry, the header included, is read as a console Action, given the scenario
			// group id, and appended to the caller's list.
			foreach(Melmeto.Console.Elements.Action action in groupActions)
			{
				action.GroupId = s_ScenarioGroupId;
				actionList.Add(action);
			}
		}

		#endregion
	}
}
