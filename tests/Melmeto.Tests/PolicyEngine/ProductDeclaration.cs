using System;
using System.IO;

namespace Melmeto.Tests.PolicyEngine
{
	/// <summary>
	/// A product installed as its installer does it: the product's declaration (bin/Products/&lt;product&gt;/) put beside
	/// the engine as MelmetoDeclaration.Config until disposed. An empty product name keeps the shipped declaration.
	/// </summary>
	public sealed class ProductDeclaration : TestDeclaration
	{
		public ProductDeclaration( string product ) : base( File.ReadAllText( Path( product ) ) )
		{
		}

		public static string Path( string product )
		{
			return System.IO.Path.Combine( AppDomain.CurrentDomain.BaseDirectory, product == "" ? "" : System.IO.Path.Combine( "Products", product ), "MelmetoDeclaration.Config" );
		}
	}
}
