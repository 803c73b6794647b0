/*
 * An editor control built on TX Text Control that shows template fragments as non-editable
 * application fields and turns those fields into plain "#[id]#" tokens whenever RTF is read out,
 * and back into fields when RTF is loaded in. A hidden second TextControl (_shadow) serves as a
 * scratch document for both conversions, so the visible document is not touched while they run. An
 * attached RtfPart supplies fragments by id, and its designer's FragmentChanged event refreshes
 * the matching field's display text. Delete, typing, cut and paste widen a selection to whole
 * fields before replacing it, so a field is removed as a unit rather than edited in part.
 * Formatting commands can be copied from the selection into the character style of styleable
 * replaceable fragments.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Data.Templates;
using TXTextControl;
using Melmeto.Data.Converters;

namespace Melmeto.Common.UI.RichTextEditor
{
	public class TextControlWrapper : TXTextControl.TextControl
	{
		/// <summary>
		/// Scratch document used by both conversion methods; each conversion reloads it, so its
		/// content only matters for the duration of one call.
		/// </summary>
		private TextControl _shadow;
		/// <summary>
		/// True only while ReplicateSelectionFormatting runs; UpdateField returns early while it is
		/// set, so a FragmentChanged raised during that loop does not rewrite field text.
		/// </summary>
		private bool _updatingUI;

		public TextControlWrapper()
		{
			_shadow = new TextControl();
			// Creates the hidden control's handle up front, since it is not placed on a form here
			// yet is used for Load, Find, Select and Save.
			_shadow.CreateControl();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _shadow != null)
			{
				_shadow.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The getter maps every TX value other than None to FixedSingle; the setter accepts only
		/// FixedSingle and None and throws for Fixed3D.
		/// </summary>
		public new System.Windows.Forms.BorderStyle BorderStyle
		{
			get
			{
				switch (base.BorderStyle)
				{
					case TXTextControl.BorderStyle.None:
						return System.Windows.Forms.BorderStyle.None;
					case TXTextControl.BorderStyle.FixedSingle:
					default:
						return System.Windows.Forms.BorderStyle.FixedSingle;
				}
			}
			set
			{
				switch (value)
				{
					case System.Windows.Forms.BorderStyle.FixedSingle:
						base.BorderStyle = TXTextControl.BorderStyle.FixedSingle;
						break;
					case System.Windows.Forms.BorderStyle.None:
						base.BorderStyle = TXTextControl.BorderStyle.None;
						break;
					default:
						throw new ArgumentOutOfRangeException("BorderStyle");
				}
			}
		}


		public delegate void FieldClickedHandler(object sender, RichEditFieldEventArgs e);

		/// <summary>
		/// Subscribers receive only the EventArgs, with no sender.
		/// </summary>
		public delegate void SelectionChangedHandler(EventArgs e);


		public event SelectionChangedHandler SelectionChanged;

		protected virtual void OnSelectionChanged(EventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(e);
		}

		/// <summary>
		/// Every input position change, including a plain caret move with nothing selected, is
		/// raised as SelectionChanged before the base handler runs.
		/// </summary>
		protected override void OnInputPositionChanged(EventArgs e)
		{
			OnSelectionChanged(e);

			base.OnInputPositionChanged(e);
		}

		public bool ReadOnly
		{
			get { return EditMode == EditMode.ReadOnly; }
			set
			{
				EditMode = value ? EditMode.ReadOnly : EditMode.Normal;
			}
		}

		/// <summary>
		/// The getter saves only the selection as RTF and turns its fields into tokens through
		/// _shadow; the setter clears the selected text on null or empty input, otherwise turns
		/// tokens into fields and loads the result over the selection.
		/// </summary>
		public string SelectedRtf
		{
			get
			{
				string sRtf;

				Selection.Save(out sRtf, StringStreamType.RichTextFormat);

				return ConvertFromFieldsToTokens(sRtf);
			}
			set
			{
				if (String.IsNullOrEmpty(value))
				{
					Selection.Text = String.Empty;
					return;
				}

				LoadSettings settings = new LoadSettings();
				settings.ApplicationFieldFormat = ApplicationFieldFormat.Undefined;

				Selection.Load(ConvertFromTokensToFields(value), StringStreamType.RichTextFormat, settings);

				// Reapplies the field attributes to every field in the document, not just the
				// loaded ones, because fields read back from RTF do not carry them.
				BindFields();
			}
		}

		/// <summary>
		/// Same round trip as SelectedRtf, but over the whole document.
		/// </summary>
		public string Rtf
		{
			get
			{
				string sRtf;

				Save(out sRtf, StringStreamType.RichTextFormat);

				return ConvertFromFieldsToTokens(sRtf);
			}
			set
			{
				if (String.IsNullOrEmpty(value))
				{
					Text = String.Empty;
					return;
				}

				LoadSettings settings = new LoadSettings();
				settings.ApplicationFieldFormat = ApplicationFieldFormat.Undefined;

				Load(ConvertFromTokensToFields(value), StringStreamType.RichTextFormat, settings);

				BindFields();
			}
		}

		public event EventHandler<RichEditFieldEventArgs> FieldClicked;
		public event EventHandler<RichEditFieldEventArgs> FieldDoubleClicked;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RtfPart RtfPart
		{
			get
			{
				return _rtfPart;
			}

			// Unhooks the old designer before switching, so a replaced part no longer refreshes
			// this control's fields; a non-null part is expected to have a non-null Designer.
			set
			{
				if (_rtfPart != null)
				{
					_rtfPart.Designer.FragmentChanged -= Designer_FragmentChanged;
				}

				_rtfPart = value;

				if (_rtfPart != null)
				{
					_rtfPart.Designer.FragmentChanged += Designer_FragmentChanged;
				}
			}
		}

		private RtfPart _rtfPart;

		/// <summary>
		/// Fields are matched to fragments through Parameters[0], which holds the fragment id;
		/// Dirty is set only when a match is found, and only the first matching field is refreshed.
		/// </summary>
		private void Designer_FragmentChanged(object sender, FragmentChangedEventArgs e)
		{
			if (ApplicationFields == null)
			{
				return;
			}

			foreach (ApplicationField appField in ApplicationFields)
			{
				if (appField.Parameters[0] == e.Fragment.Id)
				{
					UpdateField(appField, e.Fragment);
					RtfPart.Dirty = true;

					// we found the field that corresponds to the fragment that changed, we can stop the search
					break;
				}
			}
		}

		protected override void OnTextFieldCreated(TextFieldEventArgs e)
		{
			base.OnTextFieldCreated(e);
		}

		protected override void OnTextFieldDeleted(TextFieldEventArgs e)
		{
			base.OnTextFieldDeleted(e);
		}

		protected override void OnTextFieldEntered(TextFieldEventArgs e)
		{
			base.OnTextFieldEntered(e);
		}

		protected override void OnTextFieldLeft(TextFieldEventArgs e)
		{
			base.OnTextFieldLeft(e);
		}

		/// <summary>
		/// The fragment is looked up by the id in the field's first parameter, so RtfPart must be
		/// set whenever application fields exist and the event has subscribers.
		/// </summary>
		protected override void OnTextFieldClicked(TextFieldEventArgs e)
		{
			if (FieldClicked != null && e.TextField is ApplicationField)
			{
				ApplicationField appField = e.TextField as ApplicationField;
				FieldClicked(this, new RichEditFieldEventArgs(RtfPart.Fragments[appField.Parameters[0]]));
			}
			base.OnTextFieldClicked(e);
		}

		protected override void OnTextFieldDoubleClicked(TextFieldEventArgs e)
		{
			if (FieldDoubleClicked != null && e.TextField is ApplicationField)
			{
				ApplicationField appField = e.TextField as ApplicationField;
				FieldDoubleClicked(this, new RichEditFieldEventArgs(RtfPart.Fragments[appField.Parameters[0]]));
			}
			base.OnTextFieldDoubleClicked(e);
		}

		protected override void OnTextFieldChanged(TextFieldEventArgs e)
		{
			base.OnTextFieldChanged(e);
		}

		/// <summary>
		/// Builds a MERGEFIELD whose single parameter is the fragment id, sets its display text
		/// from the fragment, applies the standard attributes and adds it to the given control; the
		/// control argument lets ConvertFromTokensToFields insert into _shadow. Nothing happens
		/// when no RtfPart is attached.
		/// </summary>
		public void InsertField(TextControl control, IFragment fragment)
		{
			if (RtfPart == null)
			{
				return;
			}

			ApplicationField newField = new ApplicationField(ApplicationFieldFormat.Undefined, "MERGEFIELD", "<SBA>", new[] { fragment.Id });

			UpdateField(newField, fragment);

			SetApplicationFieldAttributes(control, newField);

			control.ApplicationFields.Add(newField);
		}
		
		/// <summary>
		/// Only a ReplaceableFragment changes the text; for any other fragment the field keeps the
		/// text it already had, which for a new field is the text passed to its constructor.
		/// </summary>
		private void UpdateField(ApplicationField appField, IFragment fragment)
		{
			if (_updatingUI)
			{
				return;
			}

			ReplaceableFragment replaceableFragment = fragment as ReplaceableFragment;
			
			if (replaceableFragment != null)
			{
				PlainTextWriter textWriter = new PlainTextWriter();

				replaceableFragment.RenderDisplayNameForEditor(textWriter as IMelmetoTextWriter);

				appField.Text = textWriter.ToString();					
			}
		}

		public void InsertField(IFragment fragment)
		{
			InsertField(this, fragment);
		}

		/// <summary>
		/// A field can be deleted as a whole but not edited in place; BindFields reapplies these
		/// same values after every load so loaded fields behave like inserted ones.
		/// </summary>
		private void SetApplicationFieldAttributes(TextControl control, ApplicationField appField)
		{
			appField.Deleteable = true;
			appField.DoubledInputPosition = true;
			appField.Editable = false;
			appField.ShowActivated = true;
		}

		/// <summary>
		/// Loads the RTF into _shadow, replaces each field's text with its token and removes the
		/// field while keeping that text, then saves the result.
		/// </summary>
		private string ConvertFromFieldsToTokens(string sRtf)
		{
			LoadSettings settings = new LoadSettings();
			settings.ApplicationFieldFormat = ApplicationFieldFormat.Undefined;

			_shadow.Load(sRtf, StringStreamType.RichTextFormat, settings);

			// The fields are copied to a list first, because removing them while enumerating the
			// live collection would change it mid-loop.
			System.Collections.Generic.List<ApplicationField> applicationFields = new System.Collections.Generic.List<ApplicationField>();
			foreach (ApplicationField field in _shadow.ApplicationFields)
			{
				applicationFields.Add(field);
			}

			foreach (ApplicationField field in applicationFields)
			{
				// For a field whose first parameter is 42 the text becomes "#[42]#"; Remove with
				// true keeps that text in the document once the field is gone.
				field.Text = String.Format("#[{0}]#", field.Parameters[0]);
				_shadow.ApplicationFields.Remove(field, true); 
			}

			string sDestRtf;
			_shadow.Save(out sDestRtf, StringStreamType.RichTextFormat);

			return sDestRtf;
		}

		/// <summary>
		/// Without an RtfPart the RTF is returned unchanged. For each non-constant fragment only
		/// the first occurrence of its token is replaced, so a repeated token stays plain text, and
		/// tokens of constant fragments are left as they are.
		/// </summary>
		private string ConvertFromTokensToFields(string sRtf)
		{
			if (RtfPart == null)
			{
				return sRtf;
			}

			LoadSettings settings = new LoadSettings();
			settings.ApplicationFieldFormat = ApplicationFieldFormat.Undefined;

			_shadow.Load(sRtf, StringStreamType.RichTextFormat, settings);

			for (int i = 0; i < RtfPart.Fragments.Count; i++)
			{
				if (!RtfPart.Fragments[i].IsConstant)
				{
					string s = String.Format("#[{0}]#", RtfPart.Fragments[i].Id);
					// Example: for "Dear #[7]#," and a fragment with id 7, the token is found at
					// offset 5, its five characters are selected and deleted, and a field is
					// inserted there showing the fragment's display name.
					int offset = _shadow.Find(s, 0, FindOptions.MatchBoth | FindOptions.MatchSubstring);

					if (offset != -1)
					{
						_shadow.Select(offset, s.Length);
						_shadow.Selection.Text = String.Empty;
						InsertField(_shadow, RtfPart.Fragments[i]);
					}
				}
			}

			string sDestRtf;
			_shadow.Save(out sDestRtf, StringStreamType.RichTextFormat);

			return sDestRtf;
		}

		private void BindFields()
		{
			foreach (ApplicationField field in ApplicationFields)
			{
				SetApplicationFieldAttributes(this, field);
			}
		}

		/// <summary>
		/// Copies only the attribute that belongs to the command, and only when the whole selection
		/// shares one value for it; a mixed selection leaves the style unchanged.
		/// </summary>
		private void SetFieldFormatFromSelection(ApplicationField field, Command command)
		{
			ReplaceableFragment fragment = RtfPart.Fragments[field.Parameters[0]] as ReplaceableFragment;

			if (fragment == null)
				return;

			if (command == Command.SetTextBackColor)
			{
				if (Selection.IsCommonValueSelected(Selection.Attribute.BackColor))
				{
					fragment.CharacterStyle.BackgroundColor = Selection.TextBackColor;
				}
			}

			if (command == Command.ToggleBold)
			{
				if (Selection.IsCommonValueSelected(Selection.Attribute.Bold))
				{
					fragment.CharacterStyle.Bold = Selection.Bold;
				}
			}

			if (command == Command.SetFontName)
			{
				if (Selection.IsCommonValueSelected(Selection.Attribute.FontName))
				{
					fragment.CharacterStyle.FontFace = Selection.FontName;
				}
			}

			if (command == Command.SetFontSize)
			{
				if (Selection.IsCommonValueSelected(Selection.Attribute.FontSize))
				{
					// Selection.FontSize is in twips, so dividing by 20 gives points, truncated:
					// 230 twips gives 11.5, stored as 11.
					fragment.CharacterStyle.FontSize = (int)(Selection.FontSize / 20f);
				}
			}

			if (command == Command.SetTextColor)
			{
				if (Selection.IsCommonValueSelected(Selection.Attribute.ForeColor))
				{
					fragment.CharacterStyle.ForegroundColor = Selection.ForeColor;
				}
			}

			if (command == Command.ToggleItalic)
			{
				if (Selection.IsCommonValueSelected(Selection.Attribute.Italic))
				{
					fragment.CharacterStyle.Italic = Selection.Italic;
				}
			}

			if (command == Command.ToggleUnderline)
			{
				if (Selection.IsCommonValueSelected(Selection.Attribute.Underline))
				{
					// Only a continuous underline counts as true; any other line style is stored
					// as false.
					fragment.CharacterStyle.Underline = Selection.Underline == Lines.Continuous;
				}
			}
		}

		/// <summary>
		/// The try/finally resets _updatingUI even if a style setter throws; only fields
		/// overlapping the selection are considered.
		/// </summary>
		protected void ReplicateSelectionFormatting(Command command)
		{
			_updatingUI = true;

			try
			{
				foreach (ApplicationField field in ApplicationFields)
				{
					// Fields whose parameter refers to anything other than a ReplaceableFragment
					// are skipped.
					if (IsFieldInSelection(field) &&
                        RtfPart.Fragments[field.Parameters[0]] is ReplaceableFragment &&
                        (RtfPart.Fragments[field.Parameters[0]] as ReplaceableFragment).IsStyleable)
					{
						SetFieldFormatFromSelection(field, command);
					}
				}
			}
			finally
			{
				_updatingUI = false;
			}
		}

		/// <summary>
		/// field.Start is one-based, so field.Start - 1 is the caret position just before the
		/// field: a field starting at 11 matches a caret at 10. The whole field is removed and the
		/// key suppressed; with no match, the key goes to the base handler.
		/// </summary>
		private void HandleDelete(KeyEventArgs e)
		{
			foreach (ApplicationField field in ApplicationFields)
			{
				if (field.Start - 1 == Selection.Start)
				{
					ApplicationFields.Remove(field);
					OnTextFieldDeleted(null);
					e.SuppressKeyPress = true;
					e.Handled = true;
					return;
				}
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// field.Start + field.Length - 1 is the caret position just after the field: Start 11 and
		/// Length 4 match a caret at 14.
		/// </summary>
		private void HandleBackspace(KeyEventArgs e)
		{
			foreach (ApplicationField field in ApplicationFields)
			{
				if (field.Start + field.Length - 1 == Selection.Start)
				{
					ApplicationFields.Remove(field);
					OnTextFieldDeleted(null);
					e.SuppressKeyPress = true;
					e.Handled = true;
					return;
				}
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// The first overlapping field wins, and the caret is placed after its end with
		/// TextFieldPosition.After so it sits outside the field; otherwise a selection collapses to
		/// its end, and a bare caret stays where it is.
		/// </summary>
		public void MoveSelectionToEnd()
		{
			//Field is in the selection, move cursor to end of the field
			foreach (ApplicationField field in ApplicationFields)
			{
				if (IsFieldInSelection(field))
				{
					InputPosition = new InputPosition(field.Start + field.Length - 1, TextFieldPosition.After);
					return;
				}
			}

			//If user has made a selection move the cursor to the end
			if (Selection.Length > 0)
			{
				Select((Selection.Start + Selection.Length), 0);
			}
		}

		/// <summary>
		/// True when any field overlaps the selection as IsFieldInSelection defines it, which
		/// includes a caret standing just after a field.
		/// </summary>
		public bool IsSelectionInField
		{
			get
			{
				foreach (ApplicationField field in ApplicationFields)
				{
					if (IsFieldInSelection(field))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Inclusive overlap test: with a field at Start 11 and Length 4 (end 14), a caret at 14
		/// counts as inside, while a caret at 10, just before the field, does not.
		/// </summary>
		protected bool IsFieldInSelection(ApplicationField field)
		{
			int nFieldEnd = field.Start + field.Length - 1;
			int nSelDisplayEnd = Selection.Start + Selection.Length;

			if (nFieldEnd < Selection.Start)
			{
				return false;
			}

			if (field.Start > nSelDisplayEnd)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same overlap test, then widens the selection to cover both: for a field with Start 11
		/// and Length 4 and a selection with Start 12 and Length 5, it selects from 10 with length
		/// 7.
		/// </summary>
		private void UnionSelection(ApplicationField field)
		{
			int nFieldEnd = field.Start + field.Length - 1;
			int nSelEnd = Selection.Start + Selection.Length;

			if (nFieldEnd < Selection.Start)
			{
				return;
			}

			if (field.Start > nSelEnd)
			{
				return;
			}

			int nStart = field.Start - 1 < Selection.Start ? field.Start - 1 : Selection.Start;
			int nEnd = nFieldEnd > nSelEnd ? nFieldEnd : nSelEnd;

			Select(nStart, nEnd - nStart);
		}

		/// <summary>
		/// Each union works on the selection as already widened by the earlier fields in the
		/// collection.
		/// </summary>
		private void ExtendSelectionToIncludeWholeFields()
		{
			foreach (ApplicationField field in ApplicationFields)
			{
				UnionSelection(field);
			}

			int nLength = Selection.Length;
			// Setting InputPosition collapses the selection, so its length is saved first and
			// restored afterwards; this keeps the start outside any field.
			InputPosition = new InputPosition(Selection.Start, TextFieldPosition.After);
			Selection.Length = nLength;

			foreach (ApplicationField field in ApplicationFields)
			{
				if (IsFieldInSelection(field))
				{
					// Fields are created non-editable, so the overlapping ones are opened here so
					// that the next Selection.Text assignment can overwrite them.
					field.Editable = true;
				}
			}
		}

		/// <summary>
		/// Shared by Delete, typing over a selection, Cut and Paste.
		/// </summary>
		public void ReplaceSelectedRangeWith(string sReplace)
		{
			ExtendSelectionToIncludeWholeFields();
			
			Selection.Text = sReplace;

			// When a replacement starts at position 0 and exactly one field is left, that field is
			// cleared from the collection if it was opened for overwriting.
			if (Selection.Start == 0 && ApplicationFields.Count == 1)
			{
				// The break means only the first field in the collection is checked.
				foreach (ApplicationField field in ApplicationFields)
				{
					if (field.Editable)
					{
						ApplicationFields.Clear(false);
					}
					break;
				}
			}
		}

		/// <summary>
		/// In read-only mode every key goes to the base handler; Backspace always goes through
		/// HandleBackspace, even with a selection, and the base OnKeyDown is not called when Delete
		/// removes a selection.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (ReadOnly)
			{
                base.OnKeyDown(e);
				return;
			}

			switch (e.KeyCode)
			{
				case Keys.Back:
					HandleBackspace(e);
					return;
				case Keys.Delete:
					if (Selection.Length > 0)
					{
						ReplaceSelectedRangeWith(String.Empty);
						e.SuppressKeyPress = true;
					}
					else
					{
						HandleDelete(e);
					}
					return;
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
		}

		/// <summary>
		/// A printable character typed over a selection replaces it, after widening to whole
		/// fields, and is marked handled; the base handler still runs so KeyPress subscribers see
		/// it.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!ReadOnly && !Char.IsControl(e.KeyChar))
			{
				if (Selection.Length > 0)
				{
					ReplaceSelectedRangeWith(e.KeyChar.ToString());
					e.Handled = true;
				}
			}
			base.OnKeyPress(e);
		}

		/// <summary>
		/// The copy is taken before the selection is widened, so the clipboard holds what the user
		/// selected, while the deletion removes every field it touched. An empty selection does
		/// nothing.
		/// </summary>
		public void Cut()
		{
			if (Selection.Length > 0)
			{
				Copy();
				ReplaceSelectedRangeWith(String.Empty);
			}
		}

		public new void Copy()
		{
			base.Copy();
		}

		public void Paste()
		{
			// A non-empty selection is cleared first, with any partly selected fields widened and removed,
			// so the paste never lands inside a field.
			if (Selection.Length > 0)
			{
				ReplaceSelectedRangeWith(String.Empty);
			}
			base.Paste();
		}

		public new void Undo()
		{
			base.Undo();
		}

		public new void Redo()
		{
			base.Redo();
		}
	}
}
