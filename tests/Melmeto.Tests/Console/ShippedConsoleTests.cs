using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Host.Engine;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.Console
{
	/// <summary>The console over the shipped declaration (bin/MelmetoDeclaration.Config), as the program starts it.</summary>
	public class ShippedConsoleTests : IDisposable
	{
		public void Dispose()
		{
			typeof( SnapInBase ).GetField( "s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
			MMCSnapIn.ConfigurationManager = null;
		}

		private static void Snapshot( Control control, string name )
		{
			string folder = Environment.GetEnvironmentVariable( "MELMETO_SCREENSHOTS" ) ?? Path.GetTempPath();
			for( int i = 0; i < 20; i++ )
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep( 10 );
			}
			Rectangle bounds = control.RectangleToScreen( control.ClientRectangle );
			using( Bitmap bitmap = new Bitmap( bounds.Width, bounds.Height ) )
			{
				using( Graphics graphics = Graphics.FromImage( bitmap ) )
					graphics.CopyFromScreen( bounds.Location, Point.Empty, bounds.Size );
				bitmap.Save( Path.Combine( folder, name + ".png" ), ImageFormat.Png );
			}
		}

		private static string Dump( TreeNode node, string indent )
		{
			return indent + node.Text + Environment.NewLine + string.Concat( node.Nodes.Cast<TreeNode>().Select( n => Dump( n, indent + "  " ) ) );
		}

		[Fact( Skip = "Waits for one declaration per product (issue 7): on the whole shipped declaration MelmetoConfiguration.Create fails, as 027's and 041's Options classes share one XML type name." )]
		public void ConsoleStarts_WithTheShippedDeclaration_AndShowsTheMailRulesConnectorsTree()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			ConsoleHost host = new ConsoleHost( configuration );
			MMCSnapIn.ConfigurationManager = host;
			MMCSnapIn snapIn = new SnapInLoader( host ).CreateSnapIn<MMCSnapIn>();
			using( MelmetoConsoleMDI window = new MelmetoConsoleMDI( host, snapIn ) )
			{
				host.Start();
				window.Show();
				Application.DoEvents();
				Snapshot( window, "ShippedConsole" );

				TreeNode root = window.ActiveConsole.Tree.Nodes.Cast<TreeNode>().Single();
				string tree = Dump( root, "" );
				File.WriteAllText( Path.Combine( Path.GetTempPath(), "ShippedConsole.txt" ), tree );
				TreeNode mailRules = root.Nodes.Cast<TreeNode>().First( n => n.Text == "Mail Rules" );
				Assert.Contains( "Disclaimers", mailRules.Nodes.Cast<TreeNode>().Select( n => n.Text ) );
				window.SnapIn.IsModified = false;
			}
		}
	}
}
