#region

using System.ComponentModel;
using Melmeto.DirectoryServices.UI;

#endregion

// ReSharper disable once CheckNamespace
namespace Melmeto.Common.UI.Editors.Lightweight_Editors
{
	/// <summary>
	/// The lightweight editor for templates of type T whose text box also resolves what is typed
	/// against the directory (underline, Up/Down through candidates, Ctrl+K to browse).
	/// It lives here rather than beside LightweightEditorBase because DirectoryEntryResolution
	/// is in this assembly, which already references Melmeto.Common.UI.
	/// </summary>
	public class LightweightEditorWithDirectoryResolver<T> : LightweightEditorBase<T>
	{
		readonly DirectoryEntryResolution _directoryEntryResolution = new DirectoryEntryResolution();

		public LightweightEditorWithDirectoryResolver()
		{
			// Must come last: the setter creates the text box's window handle and subclasses it.
			_directoryEntryResolution.TextBox = TextBox;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DirectoryEntryResolution DirectoryEntryResolution
		{
			get { return _directoryEntryResolution; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_directoryEntryResolution.Dispose();

			base.Dispose(disposing);
		}
	}
}
