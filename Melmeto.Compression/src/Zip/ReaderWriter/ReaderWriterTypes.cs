namespace Melmeto.Compression.Zip.ReaderWriter
{
	/// <summary>The zip header signatures met by the streaming reader.</summary>
	internal enum ZipSignatureType
	{
		LocalHeader,
		CentralHeader,
		DataDescriptor,
		EndHeader,
		Zip64EndHeader,
		Zip64EndHeaderLocator
	}

	/// <summary>The states of <see cref="ZipReader"/>.</summary>
	internal enum ZipReaderState
	{
		IDLE,
		INTIALIZE_ZIP_READER,
		READ_LOCAL_HEADER,
		READING_DATA,
		READ_DATA_DESCRIPTOR,
		READ_CENTRAL_HEADER,
		READ_ZIP64_ENDHEADER,
		READ_ZIP64_ENDHEADER_LOCATOR,
		READ_ENDHEADER
	}

	/// <summary>The states of <see cref="ZipWriter"/>.</summary>
	internal enum ZipWriterState
	{
		ACQUIRE_LOCAL_HEADER,
		WRITE_LOCAL_HEADER,
		WRITE_DATA,
		WRITE_DATA_DESCRIPTOR,
		WRITE_CENTRAL_DIRECTORY
	}
}
