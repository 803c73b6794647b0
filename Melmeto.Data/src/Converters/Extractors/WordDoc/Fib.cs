using System;
using System.IO;
using Melmeto.Common.Extensions;
using Melmeto.Data.Converters.Extractors.WordDoc.Interfaces;
namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    class Fib : IFib
    {
        public Fib(Stream stm)
        {
            ReadFib(stm);
        }

        private void ReadFib(Stream stm)
        {
            ReadFibBase(stm);
            UInt16 csw = stm.ReadUInt16();
            //This should always be the case. RFC says so repeatedly. Using as validation 
            if (csw != 0x000E)
            {
                throw new InvalidDataException(string.Format("csw in Fib should be 0x000E, but was {0:X4}", csw));
            }
            //Skip the FibRgW97. It doesn't have anything we find useful
            // csw 16-bit words
            stm.Position += 2 * 14;
            UInt16 cslw = stm.ReadUInt16();
            if (cslw != 0x0016)
            {
                throw new InvalidDataException(string.Format("cslw in Fib should be 0x0016, but was {0:X4}", cslw));
            }
            ReadFibRfLw97(stm);
            cbRgFcLcb = stm.ReadUInt16();
            ReadFibRgFclBlob(stm);
            cswNew = stm.ReadUInt16();
            if (cswNew != 0)
            {
                ReadFibRgCswNew(stm);
            }

            //Document validation
            if ((nFib == 0x00C1 && cbRgFcLcb != 0x005D) ||
                (nFib == 0x00D9 && cbRgFcLcb != 0x006C) ||
                (nFib == 0x0101 && cbRgFcLcb != 0x0088) ||
                (nFib == 0x010C && cbRgFcLcb != 0x00A4) ||
                (nFib == 0x0112 && cbRgFcLcb != 0x00B7)
                )
            {
                throw new InvalidDataException(string.Format("cbRgFcLcb is incorrectly set to {0:X4} when nFib=={1:X4}", cbRgFcLcb, nFib));
            }

            if ((nFib == 0x00C1 && cswNew != 0) ||
                (nFib == 0x00D9 && cswNew != 0x0002) ||
                (nFib == 0x0101 && cswNew != 0x0002) ||
                (nFib == 0x010C && cswNew != 0x0002) ||
                (nFib == 0x0112 && cswNew != 0x0005)
                )
            {
                throw new InvalidDataException(string.Format("cswNew is incorrectly set to {0:X4} when nFib=={1:X4}", cswNew, nFib));
            }
        }

        private void ReadFibBase(Stream stm)
        {
            wIdent = stm.ReadUInt16();
            if (wIdent != 0xA5EC)
            {
                throw new InvalidDataException(string.Format("Word Document wIdent was {0:X4} and should have been 0xA5EC", wIdent));
            }
            nFib = stm.ReadUInt16();
            switch (nFib)
            {
                case 0x00C1:
                case 0x00D9:
                case 0x0101:
                case 0x010C:
                case 0x0112:
                    break;
                default:
                    throw new InvalidDataException(string.Format("Unhandled nFib of {0:X4}", nFib));
            }

            stm.Position += 4;
            stm.Position += 2;
            wFlags1 = stm.ReadUInt16();
            stm.Position += 6;

            stm.Position += 2;

            stm.Position += 4;
            stm.Position += 4;
            stm.Position += 4;
        }

        private void ReadFibRfLw97(Stream stm)
        {
            //The only thing important in the rgLw97 is ccpText (the total count of characters with text in it)
            //and cbMac (the size of the file)
            //cbMac is either the size of the file, or the End-Of-File mark set inside the Word document file
            long startpos = stm.Position;
            cbMac = stm.ReadUInt32();
            stm.Position += 8;
            ccpText = stm.ReadUInt32();

            //Skip the rest of rgLw97. We don't care.
            stm.Position = startpos + 22 * 4;

        }

        private void ReadFibRgFclBlob(Stream stm)
        {
            long fibRgFclbStart = stm.Position;
            //We only have to care about:
            //1) the location of the Complex File structure
            //2) the total size of the Complex File structure
            //3) the location of the FormattingPieceTablePLC
            //4) the size of the FormattingPieceTablePLC
            stm.Position = fibRgFclbStart + 33 * 8;//goto a specific point in this structure
            fcClx = stm.ReadUInt32();
            lcbClx = stm.ReadUInt32();

            stm.Position = fibRgFclbStart + 12 * 8;//goto a specific point in this structure
            fcPlcfBteChpx = stm.ReadUInt32();
            lcbPlcfBteChpx = stm.ReadUInt32();

            stm.Position = fibRgFclbStart + cbRgFcLcb * 8;
        }

        private void ReadFibRgCswNew(Stream stm)
        {
            nFibNew = stm.ReadUInt16();
            switch (nFibNew)
            {
                case 0x00D9:
                case 0x0101:
                case 0x010C:
                    stm.Position += 2;
                    break;
                case 0x0112:
                    stm.Position += 8;
                    break;
                default:
                    throw new NotImplementedException(string.Format("Unhandled file format. nFibNew is {0:X4}", nFibNew));
            }
        }
        #region private Properties

        private ushort cswNew { get; set; }

        private ushort cbRgFcLcb { get; set; }

        #endregion

        #region IFib Implementation
        public ushort wIdent { get; private set; }
        public virtual ushort nFib
        {
            get
            {
                if (cswNew != 0)
                {
                    return nFibNew;
                }
                return _nFib;
            }
            private set
            {
                _nFib = value;
            }
        }

        public UInt16 wFlags1 { get; set; }

        public bool hasPictures { get { return (wFlags1 & 0x0008) == 0x0008; } }
        public bool fWhichTblStm { get { return (wFlags1 & 0x0200) == 0x0200; } }

        public uint cbMac { get; private set; }

        public uint ccpText { get; private set; }

        public uint fcClx { get; private set; }

        public uint lcbClx { get; private set; }
        public uint fcPlcfBteChpx { get; private set; }

        public uint lcbPlcfBteChpx { get; private set; }

        public ushort nFibNew { get; private set; }

        private ushort _nFib;
        #endregion
    }
}
