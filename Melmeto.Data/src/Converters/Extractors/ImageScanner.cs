/*
 * Finds PNG images embedded anywhere in a stream and exposes each one as a SubStream over the
 * backing stream. The stream constructor parses at once: it slides a ten-byte window until the PNG
 * signature matches, then walks the chunks to IEND to find where the image ends. TryParse wraps
 * each image found in a leaf StreamDescriptor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melmeto.Common.Extensions;
using Melmeto.IO;
using Melmeto.Data.DOM.Rtf;
using Melmeto.Data.Converters.Extractors.DocFile;
using Melmeto.Data.Converters.Extractors.OfficeArt;

namespace Melmeto.Data.Converters.Extractors
{
	internal class ImageScanner : IStreamParser
	{
		public ImageScanner()
		{
		}

		public ImageScanner(Stream stmIn)
		{
			ImageStreams = new List<Stream>();
			BackingStream = stmIn;
			Parse();
		}

		public Stream BackingStream{ get; private set; }

		public List<Stream> ImageStreams { get; private set; }

		private void Parse()
		{
			// Scanning starts at the stream's current position. With fewer than ten bytes left, no
			// image is found.
			byte[] headerBuffer = BackingStream.ReadBytes(10);
			if (headerBuffer.Length < 10) {
				return;
			}

			while (BackingStream.Position < BackingStream.Length) {
				if (ExtractImage(headerBuffer)) {
					headerBuffer = BackingStream.ReadBytes(headerBuffer.Length);
				} else {
					//There has been no header found, slide over one and try again
					Array.Copy(headerBuffer, 1, headerBuffer, 0, headerBuffer.Length - 1);
					if (BackingStream.Position < BackingStream.Length) {
						headerBuffer[headerBuffer.Length - 1] = (byte)BackingStream.ReadByte();
					}
				}
			}
		}

		private bool ExtractImage(byte[] headerBuffer)
		{
			if (		   headerBuffer[0] == 0x89 && headerBuffer[1] == 0x50 && headerBuffer[2] == 0x4E
			        && headerBuffer[3] == 0x47 && headerBuffer[4] == 0x0D && headerBuffer[5] == 0x0A
			        && headerBuffer[6] == 0x1A && headerBuffer[7] == 0x0A) 
			{
				return ExtractPNG();
			}
			return false;
		}

		private uint ReadUInt32()
		{
			byte[] buffer = BackingStream.ReadBytes(4);
			if (buffer.Length < 4) {
				return 0;
			}

			// Reads big-endian, as PNG stores it: bytes 00 00 00 0D give 13. A short read gives 0.
			return  ((uint)buffer[0] << 24)
			    + ((uint)buffer[1] << 16)
			    + ((uint)buffer[2] <<  8)
			    + ((uint)buffer[3]); 			
		}

		private bool ExtractPNG()
		{
			// Parse has read ten bytes past the signature's start. So for a signature at offset
			// 100, start is 100 and the chunks begin at 108.
			long start = BackingStream.Position - 10;
			//Skip PNG header
			BackingStream.Position = start + 8;
			while (BackingStream.Position < BackingStream.Length) {
				uint length = ReadUInt32();
				uint chunkType = ReadUInt32();
				//Skip to next chunk
				BackingStream.Position += length;
				uint crc = ReadUInt32();

				// The image ends after the IEND chunk's CRC.
				if (chunkType == 0x49454E44) {
					ImageStreams.Add(new SubStream(BackingStream, start, BackingStream.Position));
					return true;
				}
			}
			return false;
		}

		public List<StreamDescriptor> TryParse(StreamExtractorState state)
		{
			// Returns null, not an empty list, when no image is found.
			List<StreamDescriptor> descriptors = null;
			ImageScanner images = new ImageScanner(state.Stream);
			if (images.ImageStreams.Count > 0) {
				descriptors = new List<StreamDescriptor>();
				int i = 0;
				foreach (var item in images.ImageStreams) {
					StreamDescriptor child = new StreamDescriptor(item, string.Format("Image {0} in {1}", i++, state.ParentLocation));
					child.LeafNode = true;
					descriptors.Add(child);
				}
			}

			return descriptors;
		}
	}
}
