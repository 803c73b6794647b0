/*
 * How far a picture has been matched to a directory object (UserWrapper.ResolutionType), which
 * decides what the import asks the user.
 */
namespace Melmeto.Products.OutlookPictures
{
    public enum ResolutionStatus
    {
        /// <summary>No object matches the name: the import asks the user for the right one.</summary>
        NotResolved,
        /// <summary>A search for the name is running.</summary>
        SearchingFor,
        /// <summary>A scan for the name is running.</summary>
        ScanningFor,
        /// <summary>One object matches and it has no photo (or may be overwritten).</summary>
        Resolved,
        /// <summary>One object matches and it already has a photo.</summary>
        ResolvedWithExistingImage,
        /// <summary>Several objects match the name.</summary>
        Ambiguous,
        /// <summary>Another picture of the same batch matched the same object.</summary>
        Duplicate
    }
}
