using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Melmeto.Common.UI.Editors.Lightweight_Editors
{
	/// <summary>
	/// A light editor for the text of a template of type T: one text box whose content is the
	/// control's Text; every edit raises ContentChange.
	/// </summary>
	public class LightweightEditorBase<T> : UserControl
	{
		public delegate void ContentChangeEvent(object sender, EventArgs args);

		public event ContentChangeEvent ContentChange;

		private readonly TextBox _textBox;

		public LightweightEditorBase()
		{
			_textBox = new TextBox();
			_textBox.Dock = DockStyle.Fill;
			_textBox.BorderStyle = BorderStyle.FixedSingle;
			_textBox.TextChanged += new EventHandler(TextBox_TextChanged);
			Controls.Add(_textBox);
			Height = _textBox.PreferredHeight;
		}

		/// <summary>
		/// The text box holding the content.
		/// </summary>
		protected TextBox TextBox
		{
			get { return _textBox; }
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return _textBox.Text; }
			set { _textBox.Text = value; }
		}

		public override System.Drawing.Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				_textBox.BackColor = value;
			}
		}

		protected virtual void OnContentChange(EventArgs args)
		{
			if (ContentChange != null)
			{
				ContentChange(this, args);
			}
		}

		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			OnContentChange(e);
		}
	}
}
