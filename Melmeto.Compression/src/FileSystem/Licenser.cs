using System;

namespace Melmeto.Compression.FileSystem
{
	/// <summary>Holds the licence key handed on by the zip library's Licenser.</summary>
	public static class Licenser
	{
		private static string _licenseKey = string.Empty;

		public static string LicenseKey
		{
			get { return _licenseKey; }
			set
			{
				if( value == null )
					throw new ArgumentNullException( "LicenseKey" );
				_licenseKey = value;
			}
		}
	}
}
