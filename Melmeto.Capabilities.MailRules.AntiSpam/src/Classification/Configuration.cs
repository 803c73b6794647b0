/*
 * Builds the anti-spam classification feature's set of filter providers and keeps them in one
 * collection property. After deserialization, OnDeserialize makes sure there is one provider of
 * each filter type, reusing any deserialized instance of the same runtime type, then initializes
 * every provider, including the hidden reports provider. Content changes from providers in
 * Providers all go to one handler, which switches the connector's capability settings to the
 * custom scenario. A reverting/reverted event pair sets and clears a shared loading flag that
 * silences that handler while values are being restored.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Console;

using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Reports;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules;
using Melmeto.PolicyProcessingEngine.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
	public class Configuration : PPEObject,
		IPPEFeatureConfiguration
	{
		#region Constants

		/// <summary>
		/// Fixed identity of this feature; FeatureId exposes it statically so it can be read
		/// without an instance.
		/// </summary>
		private static Guid _featureId = new Guid( "86D9718D-959D-4234-BA4F-967B50D9A82A" );
		public static Guid FeatureId
		{
			get
			{
				return _featureId;
			}
		}

		public static class PropertyNames
		{
			public const string Providers = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Providers";
		}

		#endregion

		#region Private fields

		private bool isLoading = false;
		private Resource resources = new Resource();
		private FeatureDeclaration declaration;
		private PPEObjectCollectionMirror<ClassificationProvider> mirrorProviders;
		private PPEObjectCollection<ClassificationProvider> nonUIProviders;

		#endregion

		/// <summary>
		/// Scans the capabilities of the connector that owns Feature and returns the first one
		/// whose Settings is a Settings instance, or null when there is none. Feature and its
		/// parent must already be set.
		/// </summary>
		private Settings CapabilitySettings
		{
			get
			{
				foreach ( Capability capability in ( ( Connector )Feature.Parent ).Capabilities )
				{
					if ( capability.Settings is Settings )
					{
						return ( Settings ) capability.Settings;
					}
				}
				return null;
			}
		}

		protected override void DefineProperties()
		{
			// Registers the provider collection with an empty default, then wraps that same
			// collection in the mirror that Children returns, and hooks the revert events that
			// drive isLoading.
			base.DefineProperty( PropertyNames.Providers, typeof( PPEObjectCollection<ClassificationProvider> ), new PPEObjectCollection<ClassificationProvider>() );
			mirrorProviders = new PPEObjectCollectionMirror<ClassificationProvider>( Providers );
			nonUIProviders = new PPEObjectCollection<ClassificationProvider>();

			PPEObjectReverting += new EventHandler<PPEObjectRevertingEventArgs>( Configuration_PPEObjectReverting );
			PPEObjectReverted += new EventHandler( Configuration_PPEObjectReverted );
		}

		public override void OnDeserialize()
		{
			// Adds one provider per filter type. When a deserialized provider of the same type
			// already exists, that one is kept and the new instance is dropped, so a saved
			// configuration that lacks a filter still gets a default one.
			AddProvider( new IPAllowListFilter( this ) );
			AddProvider( new IPBlockListFilter( this ) );
		    AddProvider( new IPAllowListProviderFilter( this ) );
			AddProvider( new IPBlockListProviderFilter( this ) );
			AddProvider( new SenderFilter( this ) );
			AddProvider( new RecipientFilter( this ) );
			AddProvider( new AutoWhiteListFilter( this ) );
			AddProvider( new GreylistingFilter( this ) );
			AddProvider( new SenderIdFilter( this ) );
			AddProvider( new ContentFilter( this ) );
			AddProvider( new SenderReputationFilter( this ) );
			AddProvider( new AttachmentFilter( this ) );
			AddProvider( new CommtouchFilter( this ) );

			// The reports provider goes to nonUIProviders rather than Providers, so it stays out
			// of Providers and Children.
			AddProvider( new ReportsFilter( this ), false );
			
			// Initialize runs only after every provider is in place, and it iterates AllProviders
			// so the reports provider is included.
			foreach ( ClassificationProvider provider in AllProviders )
			{
				provider.Initialize();
			}

			base.OnDeserialize();
		}

		private void AddProvider( ClassificationProvider provider )
		{
			AddProvider( provider, true );
		}
		/// <summary>
		/// Matches by exact runtime type, so a subclass of a filter counts as a different provider.
		/// A matching provider in Providers is rebound to this configuration and subscribed to
		/// content changes; a new one is added to Providers only when showInUI is true. With
		/// showInUI false, the type is also looked up in nonUIProviders: a match is rebound, a miss
		/// is added, and no change handler is attached.
		/// </summary>
		private void AddProvider( ClassificationProvider provider, bool showInUI )
		{
			bool found = false;
			foreach ( ClassificationProvider p in Providers )
			{
				if ( p.GetType().Equals( provider.GetType() ) )
				{
					found = true;
					p.Configuration = this;
					p.PPEObjectContentChanged += new PPEObjectContentChangedEventHandler( provider_PPEObjectContentChanged );
					break;
				}
			}
			if ( !found )
			{
				if ( showInUI )
				{
					Providers.Add( provider );
					provider.PPEObjectContentChanged += new PPEObjectContentChangedEventHandler( provider_PPEObjectContentChanged );
				}
			}
			if ( !showInUI )
			{
				found = false;
				foreach ( ClassificationProvider p in nonUIProviders )
				{
					if( p.GetType().Equals( provider.GetType() ) )
					{
						found = true;
						p.Configuration = this;
						break;
					}
				}
				if ( !found )
				{
					nonUIProviders.Add( provider );
				}
			}
		}

		public PPEObjectCollection<ClassificationProvider> Providers
		{
			get
			{
				return ( PPEObjectCollection<ClassificationProvider> ) base.Properties[ PropertyNames.Providers ].Value;
			}
			set
			{
				base.Properties[ PropertyNames.Providers ].Value = value;
			}
		}
		public PPEObjectCollection<ClassificationProvider> AllProviders
		{
			get
			{
				// Builds a new collection on each call, with the UI providers first, so adding to
				// or removing from the result does not change the feature.
				PPEObjectCollection<ClassificationProvider> providers = new PPEObjectCollection<ClassificationProvider>();
				providers.AddRange( Providers );
				providers.AddRange( nonUIProviders );
				return providers;
			}
		}

		void provider_PPEObjectContentChanged( object sender, EventArgs args )
		{
			// Changes raised while a revert restores values are ignored, so restoring does not
			// mark the scenario as custom.
			if ( isLoading ) { return; }

			foreach ( Feature feature in ( ( Connector ) Feature.Parent ).Features )
			{
				// The scenario is set to Custom, and the change is raised once for each Rules
				// configuration found among the connector's features; with none found, nothing
				// changes.
				if ( feature.Configuration is Rules.Configuration )
				{
					CapabilitySettings.ScenarioType = ScenarioType.Custom;
					CapabilitySettings.OnScenarioChanged( EventArgs.Empty );
				}
			}
		}

		#region IPPEFeatureConfiguration Members

		public void Initialize( Melmeto.PolicyProcessingEngine.Feature.FeatureDeclaration declaration )
		{
			this.declaration = declaration;
		}
		public FeatureDeclaration Declaration
		{
			get
			{
				return declaration;
			}
		}
		/// <summary>
		/// Each panel list returns null; SheetType names FeatureSheet for this configuration.
		/// </summary>
		public IList<Control> ConfigurationPanels
		{
			get { return null; }
		}

		public IList<Control> InputPanels
		{
			get { return null; }
		}

		public IList<Control> OutputPanels
		{
			get { return null; }
		}

		/// <summary>
		/// These members throw NotSupportedException, so callers must not read them for this
		/// feature.
		/// </summary>
		public string WebType
		{
			get { throw new NotSupportedException(); }
		}

		public WebPanelDescriptor[] WebPanels
		{
			get { throw new NotSupportedException(); }
		}

		public IPPEFeatureInput Input
		{
			get { return null; }
		}

		public IPPEFeatureOutput Output
		{
			get { return null; }
		}

		public PPEObject Instance
		{
			get { return this; }
		}

		[XmlIgnore]
		public Feature Feature
		{
			get;
			set;
		}

		public object this[string property]
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public IPPEFeatureResource Resources
		{
			get { return resources; }
		}

		public bool Hidden { get; set; }

		/// <summary>
		/// Always true; EnabledChanged is raised only when OnEnabledChanged is called.
		/// </summary>
		public bool Enabled { get { return true; } }

		public event EventHandler EnabledChanged;

		public void OnEnabledChanged( EventArgs e )
		{
			if ( this.EnabledChanged != null )
			{
				this.EnabledChanged( this, e );
			}
		}

		public void DoRepair()
		{

		}

		public void DoUpgrade( bool firstTime )
		{

		}

		#endregion

		#region IPPEObjectContainer Members

		/// <summary>
		/// Returns the mirror made in DefineProperties over the Providers collection, so the
		/// reports provider is not among the children.
		/// </summary>
		public PPEObjectCollection<PPEObject> Children
		{
			get { return mirrorProviders; }
		}

		#endregion

		#region IPPEFeatureConfiguration Members


		public Type SheetType
		{
			get { return typeof( FeatureSheet ); }
		}

		#endregion

		#region IPPEFeatureConfiguration Members

		public void DoUpgrade()
		{
		}

		#endregion

		#region IPPEFeatureConfiguration Members

		public void DoInstall()
		{
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

		/// <summary>
		/// Raised before a revert; the flag stays set until PPEObjectReverted clears it.
		/// </summary>
		private void Configuration_PPEObjectReverting( object sender, PPEObjectRevertingEventArgs e )
		{
			isLoading = true;
		}

		private void Configuration_PPEObjectReverted( object sender, EventArgs e )
		{
			isLoading = false;
		}
	}
}
