namespace Melmeto.DirectoryServices.UI
{
  /// <summary>
  /// Describes the state of a Directory Entry Resolution request.
  /// </summary>
  public enum ResolutionStatus
  {
    /// <summary>
    /// No resolution is taking place
    /// </summary>
    None,

    /// <summary>
    /// Anticipating resolution , though no resolution as yet
    /// </summary>    
    NotResolved ,


    /// <summary>
    /// Asynchronous resolution is taking place.
    /// </summary>
    Resolving,

    /// <summary>
    /// Synchronous resolution has been requested, the blocking caller is awaiting directory entry(ies)
    /// </summary>
    ResolvingSync,

    /// <summary>
    /// Multiple directory entries are found that map to a supplied input
    /// </summary>
    Ambiguous,

    /// <summary>
    /// Unequivocal resolution, one directory entry is matched to the supplied input
    /// </summary>
    Resolved,

    /// <summary>
    /// Completion of a resolution request. Used to mark the end of a resolution request. The resolved object result should be obtained 
    /// from the <see cref="DirectoryEntryResolution"/> object using one of the <see cref="DirectoryEntryResolution.MatchedDirectoryEntries"/> or <see cref="DirectoryEntryResolution.ResolvedDirectoryEntry"/> properties.
    /// </summary>
    Completed,

    /// <summary>
    /// An error has occurred during the awaiting or processing stages of a resolution attempt.
    /// </summary>
    Error,

    /// <summary>
    /// The resolver is switched off and resolves nothing.
    /// </summary>
    Disabled
  }

 
}
