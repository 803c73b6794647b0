using System;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// Provides implementor classes with an architecture to read and write an Extra Header as outlined by Appnote.txt for a zip file
    /// </summary>
    internal abstract class ExtraHeader
    {
        /// <summary>
        /// The private parameterless constructor forces every subclass to supply a signature.
        /// </summary>
        private ExtraHeader() { }
        
        /// <summary>
        /// Constructor of the ExtraHeader base class
        /// </summary>
        /// <param name="signature">A unique 16-bit signature for the extra header</param>
        protected ExtraHeader(Int16 signature)
        {
            m_signature = signature;
        }

        #region Public members
        /// <summary>
        /// A unique prepopulated member
        /// </summary>
        public Int16 Signature
        {
            get { return m_signature; }
        }

        /// <summary>
        /// Should be set to false if this extra header should be saved to the zip file, true if not
        /// </summary>
        virtual public Boolean Volatile
        {
            // The default is false, so the header is saved unless a subclass overrides this.
            get { return false; }
        }

        /// <summary>
        /// Creates a instance of this ExtraHeader structure.
        /// </summary>
        /// <returns>A newly initialized ExtraHeader object</returns>
        public abstract ExtraHeader CreateInstance(ItemHeader header);

        /// <summary>
        /// Reads data from a zip file into an ExtraHeader inherited object.
        /// </summary>
        /// <param name="header">The item header the extra header belongs to. The size field is necessary to deduce the size of this extra header in the File Header Extra Field</param>
        /// <param name="transientData">Transiently stored attributes related to the header</param>
        /// <param name="data">The raw data read from the zip file containing the extra data</param>
        /// <param name="offset">The offset in the data where the extra header's data begins</param>
        /// <param name="size">The size in bytes of the extra header</param>
        /// <param name="fromCentralHeader">True if the extra header comes from the Central Header Extra Field</param>
        /// <returns>True if the extra header was succesfully interpreted, false otherwise</returns>
        public abstract Boolean Read(ItemHeader header, ItemHeader.TransientData transientData,  byte[] data, Int32 offset, Int32 size, Boolean fromCentralHeader);

        /// <summary>
        /// This method is used to write the extra header to the zip file.
        /// </summary>
        /// <param name="header">Typically the same header on which Read was called. The size field should be populated with the size of this extra header.</param>
        /// <param name="transientData">Transiently stored attributes related to the header</param>
        /// <param name="writer">Stream to which to write</param>
        /// <param name="forCentralHeader">True if the extra header is being written to the central header</param>
        /// <returns>The size of the extra header (FPLEN) size + extra header size without the signature</returns>
        public abstract Int16 Write(ItemHeader header, ItemHeader.TransientData transientData, System.IO.BinaryWriter writer, Boolean forCentralHeader);
        #endregion Public members

        #region private Members
        /// <summary>
        /// Fixed at construction; ExtraHeaderList.Find matches on it.
        /// </summary>
        private Int16 m_signature;
        #endregion Private members
    }
}
