/*
 * Checks that a feature's property sheet is built from the PropertyTab attributes of its
 * configuration. The test opens the modal sheet through a PPEObjectNode and uses a WinForms timer,
 * which ticks on the dialog's message loop, to read the tabs and the General tab's texts. The
 * timer then cancels the sheet.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Xunit;
using PropertyTabAttribute = Melmeto.Console.PropertyTabAttribute;

namespace Melmeto.Tests.Console
{
	public class FeatureSheetTests
	{
		/// <summary>A feature configuration like the image analyzer's evidence database: no panels of its own, two standard tabs.</summary>
		[TreeNode( "{EEF7A527-DE4C-4D08-9419-158B058E89A1}", "Test-Feature", ParentId = "{6b0c54a9-7f0b-4b25-9d3f-4f4e2b6f3a61}" )]
		[PropertyTab( typeof( AboutPropertyTab ), PropertyTab.AboutTab )]
		[PropertyTab( typeof( FeatureEnabledDisabledPropertyTab ), PropertyTab.GeneralTab )]
		public class TabbedFeatureConfiguration : FeatureConfigurationBase
		{
			/// <summary>
			/// Every resource, panel list, input and output is null, so the sheet's tabs can only
			/// come from the attributes.
			/// </summary>
			protected override IPPEFeatureResource CreateResources() { return null; }
			public override IList<Control> ConfigurationPanels { get { return null; } }
			public override IList<Control> InputPanels { get { return null; } }
			public override IList<Control> OutputPanels { get { return null; } }
			public override IPPEFeatureInput Input { get { return null; } }
			public override IPPEFeatureOutput Output { get { return null; } }
		}

		[Fact]
		public void FeatureNode_ShowsTheSheetWithThePropertyTabsItsConfigurationNames()
		{
			Feature feature = new Feature();
			feature.Declaration = new FeatureDeclaration { Name = "Evidence Database", Description = "Keeps the evidence." };
			feature.Configuration = new TabbedFeatureConfiguration();
			PPEObjectNode node = new PPEObjectNode( feature );

			string[] tabs = null;
			string general = null;
			// ShowSheet blocks until the dialog closes, so the sheet is read from timer ticks; a
			// tick that finds no open FeatureSheet waits for the next one.
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				FeatureSheet sheet = Application.OpenForms.OfType<FeatureSheet>().FirstOrDefault();
				if( sheet == null )
					return;
				timer.Stop();
				tabs = sheet.Tabs.Tabs.Cast<DevComponents.DotNetBar.TabItem>().Select( t => t.Text ).ToArray();
				general = string.Join( "|", sheet.Tabs.Tabs.Cast<DevComponents.DotNetBar.TabItem>().First().AttachedControl.Controls.Cast<Control>().Select( c => c.Text ) );
				// Setting DialogResult closes the modal sheet and makes ShowSheet return Cancel.
				sheet.DialogResult = DialogResult.Cancel;
			};
			timer.Start();
			DialogResult result = node.ShowSheet();
			timer.Dispose();

			Assert.Equal( DialogResult.Cancel, result );
			// General comes before About, although the attributes list About first.
			Assert.Equal( new[] { PropertyTab.GeneralTab, PropertyTab.AboutTab }, tabs );
			Assert.Equal( "Evidence Database|Keeps the evidence.|This feature is enabled.", general );
		}
	}
}
