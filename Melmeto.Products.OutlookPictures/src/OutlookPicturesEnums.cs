/*
 * The image and display options that ADBrowser keeps in its settings (by name) and PictureWrapper
 * renders with.
 */
namespace Melmeto.Products.OutlookPictures
{
    /// <summary>Which users the scan lists.</summary>
    public enum DisplayUsersWithOrWithoutPhotoOptions
    {
        WithPhoto,
        WithoutPhoto,
        Both
    }

    /// <summary>The format photos are written in; Original keeps the file's own format, Unknown is the
    /// one given to a copy when all processing is off.</summary>
    public enum ImageFormatsAvailiable
    {
        PNG,
        JPG,
        Original,
        Unknown
    }

    /// <summary>How a portrait photo is made square: Fit pads it, Fill crops it.</summary>
    public enum PortraitMode
    {
        Fit,
        Fill
    }

    /// <summary>How a landscape photo is made square: Fit pads it, Fill crops it.</summary>
    public enum LandscapeMode
    {
        Fit,
        Fill
    }
}
