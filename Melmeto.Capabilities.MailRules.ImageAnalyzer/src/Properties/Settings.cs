/*
 * Exposes one application-scoped connection string for the evidence database through a single
 * shared settings instance. Reads go through the configuration system, which returns the value
 * from the application configuration file or, when that file has no entry, the default declared on
 * the property.
 */
using System.Configuration;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Properties
{
	[global::System.Runtime.CompilerServices.CompilerGenerated]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		/// <summary>
		/// Synchronized wraps the instance so that concurrent reads from different threads go
		/// through one lock.
		/// </summary>
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}
		
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("data source=\"C:\\ProgramData\\Melmeto Ltd\\Image Analyzer\\Data\\ImageAnalyzer.evdnc\"")]
		[global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
		public string ImageAnalyzerConnectionString
		{
			get
			{
				// Application-scoped settings have no setter, so this value can only change
				// through the configuration file.
				return ((string)(this["ImageAnalyzerConnectionString"]));
			}
		}
	}
}
