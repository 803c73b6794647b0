namespace Melmeto.QRCode.Windows.Arty.QrLoCoding
{
    /// <summary>
    /// How QrLoCode combines the code image with the logo image.
    /// </summary>
    public enum CombiningMode
    {
        NoLogo,
        Inset,
        InsetCutOut,
        Interleave,
        FloatOver
    }
}
