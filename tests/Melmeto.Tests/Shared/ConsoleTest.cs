using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.Console.Host.Engine;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Tests.Shared
{
	/// <summary>
	/// A test of the console: the console over a configuration as the program starts it, and the wizard it shows driven
	/// step by step; after each test the console's snap-in is forgotten.
	/// </summary>
	public abstract class ConsoleTest : IDisposable
	{
		public void Dispose()
		{
			typeof( SnapInBase ).GetField( "s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
			MMCSnapIn.ConfigurationManager = null;
		}

		/// <summary>Starts the console over the configuration and runs the test with its snap-in; the console then closes unmodified.</summary>
		protected static void RunConsole( MelmetoConfiguration configuration, System.Action<MMCSnapIn> test )
		{
			RunConsole( new ConsoleHost( configuration ), window => test( window.SnapIn ) );
		}

		/// <summary>Starts the console window over the host (e.g. over the configuration service) and runs the test with it; the console then closes unmodified.</summary>
		protected internal static void RunConsole( ConsoleHost host, System.Action<MelmetoConsoleMDI> test )
		{
			MMCSnapIn.ConfigurationManager = host;
			MMCSnapIn snapIn = new SnapInLoader( host ).CreateSnapIn<MMCSnapIn>();
			using( MelmetoConsoleMDI window = new MelmetoConsoleMDI( host, snapIn ) )
			{
				host.Start();
				window.Show();
				Application.DoEvents();
				test( window );
				snapIn.IsModified = false;
			}
			typeof( SnapInBase ).GetField( "s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
		}

		/// <summary>Runs the steps on the wizard form the console shows while <paramref name="open"/> runs.</summary>
		protected static void RunWizard( System.Action open, System.Action<Form> steps )
		{
			Exception failure = null;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				Form wizardForm = Application.OpenForms.OfType<WizardForm>().FirstOrDefault( f => f.Visible );
				if( wizardForm == null )
					return;
				timer.Stop();
				try
				{
					steps( wizardForm );
				}
				catch( Exception ex )
				{
					failure = ex;
					wizardForm.Close();
				}
			};
			timer.Start();
			open();
			timer.Dispose();
			if( failure != null )
				throw new Exception( "UI step failed: " + failure.Message, failure );
		}
	}
}
