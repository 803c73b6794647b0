using System;
using System.Collections.Generic;
using Melmeto.Common.Extensions;
using Melmeto.Data.Converters.Extractors.DocFile;
using Melmeto.Data.Converters.Extractors.OfficeArt;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
	/// <summary>
	/// Encapsulates the structures of a Microsoft Word .doc file.
	/// <para/>
	/// At present, all that is being read is the images.
	/// </summary>
	internal class MicrosoftWordDocument
	{
		private MicrosoftWordDocument(CompoundFileStorage storage, System.IO.Stream stm)
		{
            ImageStreams = new List<StreamDescriptor>();

			DocStorage = storage;
			WordDocumentStream = stm;
			stm.Position = 0;
			Read(stm);

		}

		public static MicrosoftWordDocument TryParse(CompoundFileStorage storage, System.IO.Stream wordDoc)
		{
			try
			{
				return new MicrosoftWordDocument(storage, wordDoc);
			}
			catch (Exception)
			{
				
			}
			return null;
		}

		public CompoundFileStorage DocStorage { get; private set; }

        public List<StreamDescriptor> ImageStreams { get; private set; }

		public Fib fib { get; private set; }

		private System.IO.Stream _tableStream;
		public System.IO.Stream TableStream
		{
			get
			{
				if (_tableStream == null)
				{
					if (fib.fWhichTblStm)
						_tableStream = DocStorage.OpenStream("1Table");
					else
						_tableStream = DocStorage.OpenStream("0Table");
				}
				return _tableStream;
			}
		}

		public System.IO.Stream WordDocumentStream { get; private set; }

		private System.IO.Stream _dataStream;
		public System.IO.Stream DataStream
		{
			get
			{
				if (_dataStream == null)
				{
					_dataStream = DocStorage.OpenStream("Data");
				}
				return _dataStream;
			}
		}

		public Clx clx { get; private set; }

		public PlcBteChpx plcBteChpx { get; private set; }

		/// <summary>
		/// Returns the character at the specified document position expressed as a character position. Note that this is not
		/// the same as a byte position as each character in the document can be 1 or 2 bytes
		/// </summary>
		/// <param name="cp"></param>
		/// <returns></returns>
		public char CharAtCp(int cp)
		{
			int count = clx.pcdt.plcPcd.Count;
			int i = count;
			for (; i >= 0; i--)
			{
				if (clx.pcdt.plcPcd.aCP[i] <= cp)
				{
					break;
				}
			}
			if (i == clx.pcdt.plcPcd.Count)
			{
				throw new IndexOutOfRangeException(string.Format("Cannot located character at position {0}, this is beyond the end of the document", cp));
			}
			return CharAtFcCompressed(clx.pcdt.plcPcd.aData[i].fc, (int)(cp - clx.pcdt.plcPcd.aCP[i]));
		}

		public char CharAtFcCompressed(FcCompressed fcComp, int cpDelta)
		{
			if (!fcComp.fCompressed)
			{
				WordDocumentStream.Position = fcComp.fc + 2 * cpDelta;
				return WordDocumentStream.ReadChar();
			}
			else
			{
				WordDocumentStream.Position = fcComp.fc / 2 + cpDelta;
				byte ansiChar = WordDocumentStream.ReadOneByte();
				return TranslateAnsiChar(ansiChar);
			}
		}

		/// <summary>
		/// Returns the character stored at the specified fc
		/// </summary>
		/// <param name="fc"></param>
		/// <returns></returns>
		public char CharAtFc(uint fc)
		{
			for (int i = clx.pcdt.plcPcd.Count - 1; i >= 0; i--)
			{
				FcCompressed fcComp = clx.pcdt.plcPcd.aData[i].fc;

				if (fcComp.fCompressed)
				{
					if ((fcComp.fc / 2) <= fc)
					{
						return CharAtFcCompressed(fcComp, (int)(fc - (fcComp.fc / 2)));
					}
				}
				else
				{
					if (fcComp.fc <= fc)
					{
						return CharAtFcCompressed(fcComp, (int)(fc - fcComp.fc) / 2);
					}
				}
			}

			throw new System.IO.InvalidDataException(string.Format("Cannot read character at fc pos {0} as there is no clx.pcdt.plcPcd.aData to represent this", fc));
		}

		/// <summary>
		/// Translates the ANSI character encoded in the Word doc 'compressed' document table stream to a Unicode character
		/// </summary>
		/// <param name="ansiChar"></param>
		/// <returns></returns>
		private char TranslateAnsiChar(byte ansiChar)
		{
			return (char)ansiChar;
		}

		private void Read(System.IO.Stream stm)
		{
			//start at the begining
			fib = new Fib(stm);
			if (!fib.hasPictures)
				return;
			TableStream.Position = fib.fcClx;
			clx = new Clx(TableStream, fib.lcbClx);

			TableStream.Position = fib.fcPlcfBteChpx;
			plcBteChpx = new PlcBteChpx(TableStream, (uint)fib.lcbPlcfBteChpx);

			for (int i = 0; i < plcBteChpx.Count; i++)
			{
				stm.Position = ((uint)plcBteChpx.aData[i].pn) * 512;

				ChpxFkp chpxFkp = new ChpxFkp(stm);

				//iterate through the rgchpx
				for (int j = 0; j < chpxFkp.rgchpx.Length; j++)
				{
					// A run without formatting (rgb 0) has no CHPX and can hold no picture.
					if (chpxFkp.rgchpx[j] == null)
						continue;
					//iterate through the prls looking for a PicLocation, and check the character is fContainsField
					for (int k = 0; k < chpxFkp.rgchpx[j].grpprl.Length; k++)
					{
						UInt32 pictureLocation;
						char c;

						UInt32 sgc = chpxFkp.rgchpx[j].grpprl[k].sprm.sgc;
						if (
							(sgc == (uint)SgcValues.Chp)
							&& (chpxFkp.rgchpx[j].grpprl[k].sprm.ispmd == (uint)ChpOperations.PicLocation)
						)
						{
							pictureLocation = chpxFkp.rgchpx[j].grpprl[k].operandUInt32;
							c = CharAtFc(chpxFkp.rgfc[j]);
							ReadPicture(chpxFkp.rgchpx[j].grpprl, pictureLocation, c);
						}
					}
				}
			}
		}

		private void ReadPicture(Prl[] prls, UInt32 pictureLocation, char theChar)
		{
			switch (theChar)
			{
				case (Char)1:
					//check that the nilpicfbindata property is not present
					for (int i = 0; i < prls.Length; i++)
					{
						if (prls[i].sprm.sgc == (uint)SgcValues.Chp && prls[i].sprm.ispmd == 85 && prls[i].operand[0] != 1)
						{
							return;
						}
						else if (prls[i].sprm.sgc == (uint)SgcValues.Chp && prls[i].sprm.ispmd == 6 && prls[i].operand[0] == 1)
						{
							throw new NotImplementedException("NilPICFAndBinData not implemented");
						}
					}

					DataStream.Position = pictureLocation;
					PICFAndOfficeArtData pict = new PICFAndOfficeArtData(DataStream);

                    if (ImageStreams == null)
                        ImageStreams = new List<StreamDescriptor>();

                    for (int i = 0; i < pict.picture.rgfb.Length; i++)
                    {
                        ImageStreams.Add(new StreamDescriptor(pict.picture.rgfb[i].bitStream, string.Empty));
                    }
					break;
				case (Char)0x14:
					//OLE embedding
					throw new NotImplementedException("OLE embedding not implemented");
			}
		}
	}
}
