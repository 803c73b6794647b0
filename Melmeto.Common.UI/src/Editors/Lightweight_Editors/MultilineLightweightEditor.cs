namespace Melmeto.Common.UI.Editors.Lightweight_Editors
{
	/// <summary>
	/// The multi-line lightweight editor for templates of type T: the text box takes several lines
	/// and the Enter key.
	/// </summary>
	public class MultilineLightweightEditor<T> : LightweightEditorBase<T>
	{
		public MultilineLightweightEditor()
		{
			TextBox.Multiline = true;
			TextBox.AcceptsReturn = true;
			TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		}
	}
}
