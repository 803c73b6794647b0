namespace Melmeto.Compression.Zip.Sfx
{
	/// <summary>Default texts of the self-extractor messages that are not plain literals.</summary>
	internal static class DialogMessagesDefaultValues
	{
		/// <summary>No licence text by default: the licence dialog is shown only once a text is set.</summary>
		public const string License = "";
	}
}
