using System;

namespace Melmeto.Compression.Zip.ReaderWriter
{
	/// <summary>
	/// This class is used to simplify the setting of the LicenseKey property for Melmeto libraries. When this library is referenced by another Melmeto library the LicenseKey for the referenced library is set when this property is set.
	/// </summary>
	public static class Licenser
	{
		/// <summary>
		/// Gets or sets the license key used by this library
		/// </summary>
		public static string LicenseKey
		{
			get
			{
				return _licenseKey;
			}

			set
			{
				// A null key is rejected, so the getter never returns null; the initial value is
				// an empty string.
				if(value == null)
				{
					throw new ArgumentNullException("LicenseKey");
				}

				_licenseKey = value;
				// Only the compression library's key is passed on from here; the file-system
				// library is not set.
				Melmeto.Compression.Compression.Licenser.LicenseKey = _licenseKey;
			}
		}
		private static string _licenseKey = string.Empty;
	}
}
