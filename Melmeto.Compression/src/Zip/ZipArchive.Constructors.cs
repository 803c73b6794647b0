using System;
using System.IO;

using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip
{
	public partial class ZipArchive
	{
		/// <summary>
		/// Creates and initializes a new instance of the ZipArchive class using the specified zip
		/// container file; the events are raised while the archive is read.
		/// </summary>
		public ZipArchive( FileSystemEvents events, object userData, AbstractFile zipFile )
			: base( events, userData, zipFile, Path.DirectorySeparatorChar.ToString() )
		{
		}

		internal ZipArchive( ZipHandler handler )
			: base( handler, Path.DirectorySeparatorChar.ToString() )
		{
		}
	}
}
