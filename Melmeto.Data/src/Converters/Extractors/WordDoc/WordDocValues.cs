namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    /// <summary>
    /// The clxt byte that starts each entry of a Clx: a Prc (property modifiers) or the Pcdt
    /// (piece table).
    /// </summary>
    internal enum PcdtValues : byte
    {
        Prc = 0x01,
        Pcdt = 0x02
    }

    /// <summary>
    /// The sgc field of a Sprm: the kind of properties the Sprm changes.
    /// </summary>
    internal enum SgcValues : uint
    {
        Pap = 1,
        Chp = 2,
        Pic = 3,
        Sep = 4,
        Tap = 5
    }

    /// <summary>
    /// The ispmd field of the character Sprms the reader looks for.
    /// </summary>
    internal enum ChpOperations : uint
    {
        /// <summary>
        /// sprmCPicLocation: the position of the picture's PICF in the Data stream.
        /// </summary>
        PicLocation = 0x03
    }
}
