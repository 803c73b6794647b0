/*
 * Resolves free text typed into a WinForms text box to a directory entry while the user types,
 * autocompletes the text, and draws an underline whose style shows the state of that resolution.
 * Assigning TextBox hooks the box's events and subclasses its window. Each text change sets
 * ResolutionStatus, whose setter raises ResolutionStatusChange. The constructor wires that event
 * to OnResolutionStatusChange, which starts an async or sync search, rewrites the text, or builds
 * a menu of candidates. Async results come back through OnEntryFound and OnSearchComplete on the
 * UI thread. DeletePending and ProgrammaticText mark edits that must not start a new search.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.DirectoryServices;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using Melmeto.DirectoryServices;

#endregion

// ReSharper disable once CheckNamespace
namespace Melmeto.DirectoryServices.UI
{
	/// <summary>
	/// Derives from NativeWindow so that WndProc sees the text box's own messages, which lets it
	/// catch arrow keys and paint after the box. Dispose releases only the current async search
	/// set.
	/// </summary>
	public class DirectoryEntryResolution: NativeWindow, IDisposable
	{
		/// <summary>
		/// Raised on every ResolutionStatus assignment, even when the value does not change.
		/// </summary>
		public delegate void ResolutionStatusChangeHandler(object sender, EventArgs args);
		public event ResolutionStatusChangeHandler ResolutionStatusChange;

		/// <summary>
		/// Raised only from Browse, when a multi-select picker returns at least one entry.
		/// </summary>
		public delegate void MultipleItemsSelectedHandler(object sender, MultipleItemsSelectedEventArgs args);
		public event MultipleItemsSelectedHandler MultipleItemsSelected;

		#region Control

		internal TextBox TextBox
		{
			get
			{
				return _textBox;
			}
			// Reading TextBox.Handle makes WinForms create the native window, so AssignHandle can
			// subclass it. The hidden _shadow child box is used only to measure text widths.
			set
			{
				_textBox = value;

				TextBox.TextChanged += OnTextChanged;
				TextBox.KeyUp += TextBox_KeyUp;
				TextBox.KeyDown += TextBox_KeyDown;
				TextBox.MouseUp += TextBox_MouseUp;
				TextBox.GotFocus += TextBox_GotFocus;
				TextBox.LostFocus += TextBox_LostFocus;

                _shadow = new TextBox();
			    _shadow.Visible = false;

                TextBox.Controls.Add(_shadow);

				AssignHandle(TextBox.Handle);
				// Kept so DestroyContextMenu can put the box's own menu back after a candidate
				// menu was shown.
				_defaultContextMenu = TextBox.ContextMenu;
			}
		}

		/// <summary>
		/// Copies the text into the hidden box and reads the x of the last character. It then
		/// appends "A" and reads the x of that new character; the difference is the last
		/// character's width. For example, 40 and 47 give 7. Empty text gives 0.
		/// </summary>
		int GetWidthOfLastCharacter()
		{
			int cx = 0;

			if (TextBox.TextLength > 0)
			{
                _shadow.Text = TextBox.Text;
                int x = _shadow.GetPositionFromCharIndex(_shadow.TextLength - 1).X;
                _shadow.Text += "A";
                int f = _shadow.GetPositionFromCharIndex(_shadow.TextLength - 1).X;
				cx = f - x;
			}
			return cx;
		}


		/// <summary>
		/// The underline runs from the first character's left edge to the right edge of the last
		/// one. For example, x=1, last character at 40 and cx=7 give width 46. Error draws solid
		/// red, NotResolved draws hatched red, the two Resolving states draw hatched green, and
		/// Resolved or Ambiguous draw in the text colour. Any other status, such as None, draws
		/// nothing.
		/// </summary>
		private void DrawResolutionStatus()
		{
			Graphics g = TextBox.CreateGraphics();

			Brush brush;
			Rectangle rect;

			int x = _shadow.GetPositionFromCharIndex(0).X;
			int cx = GetWidthOfLastCharacter();
			int width = 0;
			if (TextBox.TextLength > 0)
				width = TextBox.GetPositionFromCharIndex(TextBox.TextLength - 1).X + cx - x;

			switch (ResolutionStatus)
			{
				case ResolutionStatus.Error:

					brush = new SolidBrush(Color.Red);
					// The solid 1-pixel line sits on the bottom row when Borderless and 4 pixels
					// up otherwise. The hatched bands below are 3 pixels high at a fixed offset.
					rect = new Rectangle(x, TextBox.ClientRectangle.Bottom - (Borderless ? 1 : 4), width, 1);

					break;

				case ResolutionStatus.NotResolved:

					// Pins the hatch pattern's origin, so every repaint draws the pattern at the
					// same phase.
					g.RenderingOrigin = new Point(1, TextBox.ClientRectangle.Bottom - 2);
					brush = new HatchBrush(HatchStyle.Percent30, Color.Red, Color.Transparent);
					rect = new Rectangle(x, TextBox.ClientRectangle.Bottom - 3, width, 3);

					break;

				case ResolutionStatus.Resolving:
				case ResolutionStatus.ResolvingSync:
	
					g.RenderingOrigin = new Point(1, TextBox.ClientRectangle.Bottom - 2);
					brush = new HatchBrush(HatchStyle.Percent30, Color.Green, Color.Transparent);
					rect = new Rectangle(x, TextBox.ClientRectangle.Bottom - 3, width, 3);

					break;

				case ResolutionStatus.Ambiguous:
				case ResolutionStatus.Resolved:

                    brush = new SolidBrush(TextBox.ForeColor);
					rect = new Rectangle(x, TextBox.ClientRectangle.Bottom - (Borderless ? 1 : 4), width, 1);

					break;

				default:
					g.Dispose();
					return;
			}

			g.FillRectangle(brush, rect);
			brush.Dispose();
			g.Dispose();
		}
		TextBox _textBox;
		TextBox _shadow;

		#endregion

		#region Candidate support

		/// <summary>
		/// Resetting through the property does no wrapping, because with an empty list its guard
		/// fails.
		/// </summary>
		void ClearCandidates()
		{
			_candidates.Clear();
			CandidateCursor = 0;
		}

		int CandidateCursor
		{
			get
			{
				return _candidateCursor;
			}
			// Wraps and selects only while Ambiguous with two or more candidates. With 3
			// candidates, Down from 2 gives 3 and wraps to 0; Up from 0 gives -1 and wraps to 2.
			// Setting Ambiguous again raises the change event, which rewrites the text and
			// rebuilds the menu for the new entry.
			set
			{
				_candidateCursor = value;

				if (_candidates.Count > 1 && ResolutionStatus == ResolutionStatus.Ambiguous)
				{
					if (_candidateCursor < 0)
						_candidateCursor = _candidates.Count - 1;

					if (_candidateCursor >= _candidates.Count)
						_candidateCursor = 0;

					ResolvedLDE = _candidates[CandidateCursor];
					ResolutionStatus = ResolutionStatus.Ambiguous;
				}

			}
		}
		int _candidateCursor;

		#endregion

		#region Control

		bool m_Borderless;
		public bool Borderless
		{
			get
			{
				return m_Borderless;
			}
			set
			{
				m_Borderless = value;
			}
		}

		/// <summary>
		/// Down and Up key-downs (message 0x100 with those key codes) step through the candidates
		/// and are not passed to base, so the caret does not move. After the paint message 0xf has
		/// gone through base, the underline is drawn over the box's own painting.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x100  && m.WParam == (IntPtr) System.Windows.Forms.Keys.Down)
			{
				CandidateCursor++;
			}
			else if (m.Msg == 0x100  && m.WParam == (IntPtr) System.Windows.Forms.Keys.Up)
			{
				CandidateCursor--;
			}
			else
				base.WndProc(ref m);

			if (m.Msg == 0xf)
				DrawResolutionStatus();
		}

		#endregion

		#region Search for pattern

		AsyncLocalDirectoryEntrySet _ldeSet;

		AsyncLocalDirectoryEntrySet LDESet
		{
			get
			{
				return _ldeSet;
			}
			// The old set is disposed before it is replaced, so setting null (as CancelSearch
			// does) also releases it.
			set
			{
				if (LDESet != null)
					LDESet.Dispose();

				_ldeSet = value;
			}
		}

		void CancelSearch()
		{
			if (LDESet != null)
			{
				LDESet.Cancel();
				LDESet = null;
			}
		}

		/// <summary>
		/// Cancels any running search first, so the old search stops delivering entries into the
		/// list that is cleared here. Empty text sets NotResolved instead of searching.
		/// </summary>
		void StartSearch()
		{
			CancelSearch();

		    ResolvedLDE = null;

			ClearCandidates();
			
			if (TextBox != null && TextBox.Text.Length > 0)
			{
				LDESet = AsyncLocalDirectoryEntrySet.Create(SearchRoot, BuildLDAPQuery(),
					BuildRequiredPropertyList(), true, OnEntryFound, OnSearchComplete, null);
			}
			else
				ResolutionStatus = ResolutionStatus.NotResolved;
		}

		/// <summary>
		/// Blocks until the search ends. A count of 0, 1 or more gives NotResolved, Resolved or
		/// Ambiguous; with more than one hit the first entry is taken. This path leaves _candidates
		/// empty.
		/// </summary>
		void DoSyncSearch()
		{
			CancelSearch();

			ResolvedLDE = null;

			ClearCandidates();

			if (TextBox.Text.Length > 0)
			{
				LocalDirectoryEntrySet ldeSet =
					LocalDirectoryEntrySet.Create(SearchRoot, BuildLDAPQuery(),
					BuildRequiredPropertyList(), true, null);

				// Each status set here re-enters OnResolutionStatusChange, so its side effects run
				// before this method returns.
				switch (ldeSet.Count)
				{
					case 0:
						ResolutionStatus = ResolutionStatus.NotResolved;
						break;

					case 1:
						ResolvedLDE = ldeSet[0];
						ResolutionStatus = ResolutionStatus.Resolved;
						break;

					default:
						ResolvedLDE = ldeSet[0];
						ResolutionStatus = ResolutionStatus.Ambiguous;
						break;
				}
			}
			else
				ResolutionStatus = ResolutionStatus.NotResolved;
		}

		/// <summary>
		/// Autocompletes. The text becomes the full matching value, and the part after the caret is
		/// selected so further typing overwrites it. For example, typing "jo" with the caret at 2
		/// and a match of "John Smith" leaves "hn Smith" selected. With no match the text is left
		/// alone.
		/// </summary>
		void UpdateTextForResolvedLDE()
		{
			if (TextBox != null)
			{
				int cursorStart = TextBox.SelectionStart;
				string strMatch = MatchUserTextWithResolvedLDE();

				if (strMatch.Length > 0)
				{
					ProgrammaticText = strMatch;

					TextBox.SelectionStart = cursorStart;
					TextBox.SelectionLength = TextBox.Text.Length - TextBox.SelectionStart;
				}
			}
		}

		/// <summary>
		/// Used for a definite choice. The whole text is selected, and the selection is cached so
		/// the focus handlers restore it.
		/// </summary>
		LocalDirectoryEntry UnambiguousLDE
		{
			set
			{
				ResolvedLDE = value;
				ProgrammaticText = new LocalDirectoryEntryPresentation(ResolvedLDE).Name;

				if (TextBox != null)
				{
					TextBox.SelectionLength = CachedSelectionLength = TextBox.Text.Length;
					TextBox.SelectionStart = CachedSelectionStart = 0;
				}

				ResolutionStatus = ResolutionStatus.Resolved;
			}
		}

		void OnContextMenuClick(object sender, EventArgs args)
		{
			MenuItem menuItem = sender as MenuItem;

			// Item index equals candidate index, because CreateContextMenu adds items in
			// _candidates order.
			UnambiguousLDE = _candidates[menuItem.Index];
		}

		void DestroyContextMenu()
		{
			if (TextBox != null)
			{
				ContextMenu contextMenu = TextBox.ContextMenu;

				TextBox.ContextMenu = _defaultContextMenu;
				if (contextMenu != null)
					contextMenu.Dispose();
			}
		}

		/// <summary>
		/// Runs on every Ambiguous status, so each cursor step builds a fresh menu. The previous
		/// menu is disposed unless it is the box's own menu.
		/// </summary>
		void CreateContextMenu()
		{
			ContextMenu contextMenu = new ContextMenu();

		    foreach (LocalDirectoryEntry item in _candidates)
		    {
		        LocalDirectoryEntryPresentation ldePresentation = new LocalDirectoryEntryPresentation(item);

		        MenuItem menuItem = new MenuItem(ldePresentation.Name,
		            OnContextMenuClick);

		        contextMenu.MenuItems.Add(menuItem);
		    }

		    ContextMenu oldContextMenu = TextBox.ContextMenu;
		    TextBox.ContextMenu = contextMenu;
		    if (oldContextMenu != null && oldContextMenu != _defaultContextMenu)
		        oldContextMenu.Dispose();
		}

		/// <summary>
		/// NotResolved clears the entry. Both Resolving states start a search, and Ambiguous offers
		/// the candidates. None also empties the text. The final Invalidate repaints the underline
		/// for the new state.
		/// </summary>
		void OnResolutionStatusChange(object sender, EventArgs args)
		{
			switch (ResolutionStatus)
			{
				case ResolutionStatus.NotResolved:
					ResolvedLDE = null;
					DestroyContextMenu();
					break;
				case ResolutionStatus.Resolved:
					DestroyContextMenu();
					UpdateTextForResolvedLDE();
					break;
				case ResolutionStatus.Resolving:
					DestroyContextMenu();
					StartSearch();
					break;
				case ResolutionStatus.ResolvingSync:
					DestroyContextMenu();
					DoSyncSearch();
					break;
				case ResolutionStatus.Ambiguous:
					UpdateTextForResolvedLDE();
					CreateContextMenu();
					break;
				case ResolutionStatus.None:
					ResolvedLDE = null;
					TextBox.Text = "";
					break;
			}

			if (TextBox != null)
				TextBox.Invalidate();
		}

		public LocalDirectoryEntry SearchRoot
		{
			get
			{
				return _searchRoot;
			}
			// Any assignment, even of the same root, restarts the async search through the
			// Resolving status.
			set
			{
				_searchRoot = value;
				ResolutionStatus = ResolutionStatus.Resolving;
			}
		}

		public string Filter
		{
			get
			{
				return _ldapFilter;
			}
			set
			{
				// Same effect as SearchRoot: assigning restarts the search.
				_ldapFilter = value;
				ResolutionStatus = ResolutionStatus.Resolving;
			}
		}

		/// <summary>
		/// Extra attributes that are fetched with each entry but are not matched against the text.
		/// </summary>
		public StringCollection RequiredProperties
		{
			get
			{
				return _requiredProperties;
			}
		}

		/// <summary>
		/// Attributes matched by prefix against the typed text. The constructor seeds them, and
		/// MatchUserTextWithResolvedLDE tries them in this order.
		/// </summary>
		public StringCollection PropertiesToResolve
		{
			get
			{
				return _propertiesToResolve;
			}
		}

		public ResolutionStatus ResolutionStatus
		{
			get
			{
				return _resolutionStatus;
			}
			set
			{
				_resolutionStatus = value;

				ResolutionStatusChange(this, new EventArgs());
			}
		}

		void FireMultiSelect(LocalDirectoryEntrySet ldeSet)
		{
			if (MultipleItemsSelected != null)
			{
				MultipleItemsSelected(this, 	new MultipleItemsSelectedEventArgs(ldeSet));
			}
		}

		/// <summary>
		/// Stops the running search, then seeds the picker's find text. With nothing selected it is
		/// empty. With an autocompleted tail selected it is the typed part only: "John Smith" with
		/// selection start 2 gives "Jo". Returns true on OK, even if nothing was picked.
		/// </summary>
		public bool Browse()
		{
			CancelSearch();

			DirectoryEntryPickerForm picker = new DirectoryEntryPickerForm();

			if (TextBox != null && TextBox.SelectionLength == 0)
				picker.PickerPanel.FindText = "";
			else if (TextBox != null && TextBox.SelectionStart > 0)
				picker.PickerPanel.FindText = TextBox.Text.Substring(0, Math.Min(TextBox.SelectionStart, TextBox.Text.Length));

			picker.PickerPanel.DirectoryEntryPicker.SearchRoot = SearchRoot;
			picker.PickerPanel.DirectoryEntryPicker.RequiredProperties = BuildRequiredPropertyList();
			picker.PickerPanel.DirectoryEntryPicker.Filter = Filter;
			picker.PickerPanel.DirectoryEntryPicker.MultiSelect = MultiSelect;

			picker.StartPosition = FormStartPosition.CenterParent;

			if (DialogResult.OK == picker.ShowDialog())
			{
				// Assigned through the field, not the property, so no new search starts.
				_searchRoot = picker.PickerPanel.DirectoryEntryPicker.SearchRoot;

				if (! picker.SelectedItems.IsEmptySet)
				{
					if (MultiSelect)
					{
						if (TextBox != null)
							TextBox.Text = "";

						FireMultiSelect(picker.SelectedItems);

					}
					else
						UnambiguousLDE = picker.SelectedItems[0];
				}

				if (TextBox != null)
					TextBox.Focus();

				picker.Dispose();
				return true;
			}

			picker.Dispose();
			return false;
		}

		public bool MultiSelect
		{
			get
			{
				return _multiSelect;
			}
			set
			{
				_multiSelect = value;
			}
		}

		/// <summary>
		/// Delete and Backspace set NotResolved and DeletePending, so the TextChanged that follows
		/// does not search again and re-complete the text just removed. Ctrl+K resolves
		/// synchronously. The status is read back afterwards because the search has already run
		/// inside the setter. An ambiguous result or no result opens the picker.
		/// </summary>
		protected void TextBox_KeyDown(Object sender, KeyEventArgs args)
		{
			if (args.KeyCode == Keys.Delete || args.KeyCode == Keys.Back)
			{
				ResolutionStatus = ResolutionStatus.NotResolved;

				DeletePending = true;
			}
			else if (args.KeyCode == Keys.K && args.Control)
			{
				try
				{
					TextBox.Parent.Cursor = Cursors.WaitCursor;

					ResolutionStatus = ResolutionStatus.ResolvingSync;

					if (ResolutionStatus == ResolutionStatus.Ambiguous || ResolutionStatus == ResolutionStatus.NotResolved)
					{
						Browse();
					}
				}
				finally
				{
					// Runs even if the search throws, so the wait cursor is always cleared.
					TextBox.Parent.Cursor = Cursors.Default;
				}
			}
		    TextBox.Invalidate();
		    TextBox.Update();
		}

		/// <summary>
		/// Concatenates the three lists in order; duplicates are kept.
		/// </summary>
		StringCollection BuildRequiredPropertyList()
		{
			StringCollection allProperties = new StringCollection();

			foreach (string property in RequiredProperties)
				allProperties.Add(property);

			foreach (string property in PropertiesToResolve)
				allProperties.Add(property);

			foreach (string property in LocalDirectoryEntryPresentation.RequiredProperties)
				allProperties.Add(property);

			return allProperties;
		}

		/// <summary>
		/// Escapes the LDAP filter special characters as a backslash and two hex digits, so they
		/// are matched literally instead of acting as wildcard or grouping. For example, "a*b"
		/// becomes "a\2ab". Null or empty input gives "".
		/// </summary>
		static string EscapeLdapValue(string value)
		{
			if (string.IsNullOrEmpty(value))
				return "";

			StringBuilder sb = new StringBuilder();

			foreach (char c in value)
			{
				switch (c)
				{
					case '\\':
						sb.Append("\\5c");
						break;
					case '*':
						sb.Append("\\2a");
						break;
					case '(':
						sb.Append("\\28");
						break;
					case ')':
						sb.Append("\\29");
						break;
					case '\0':
						sb.Append("\\00");
						break;
					default:
						sb.Append(c);
						break;
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Produces (&amp;&lt;Filter&gt;(|(p1=text*)(p2=text*)...)) as a prefix match on each
		/// resolve property. With no properties, only the Filter is used.
		/// </summary>
		string BuildLDAPQuery()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("(");
			sb.Append("&");
			sb.Append(Filter);

			if (PropertiesToResolve.Count > 0)
			{
				sb.Append("(");
				sb.Append("|");

				foreach (string property in PropertiesToResolve)
				{
					sb.Append("(");
					sb.Append(property);
					sb.Append("=");
					// When an autocompleted tail is selected, only the text before it is searched:
					// "John Smith" with selection start 2 searches "Jo*".
					if (TextBox.SelectionLength > 0)
						sb.Append(EscapeLdapValue(TextBox.Text.Substring(0, TextBox.SelectionStart)));
					else
						sb.Append(EscapeLdapValue(TextBox.Text));
					sb.Append("*");
					sb.Append(")");
				}

				sb.Append(")");
			}

			sb.Append(")");

			return sb.ToString();
		}

		/// <summary>
		/// Decides whether a change is user typing. After Delete or Backspace, it only clears the
		/// flags and repaints. If the text still equals the last ProgrammaticText, it only
		/// repaints. Anything else starts a search. Empty text then switches the status to None.
		/// </summary>
		private void OnTextChanged(Object sender, EventArgs args)
		{
			bool doUpdate = true;

			if (DeletePending)
			{
				DeletePending = false;
				ProgrammaticTextSet = false;
			}
			else
			{
				if (! ProgrammaticTextSet || TextBox.Text != ProgrammaticText)
				{
					ResolutionStatus = ResolutionStatus.Resolving;
					doUpdate = false;
				}

				// Clearing the flag makes the next change count as typing again.
				ProgrammaticTextSet = false;
			}

			if (TextBox.Text.Length == 0)
			{
				ResolutionStatus = ResolutionStatus.None;
				doUpdate = false;
			}

			if (doUpdate)
			{
				TextBox.Invalidate();
				TextBox.Update();
			}
		}

		public string DistinguishedName
		{
			get
			{
				// Returns the first distinguished-name value, or "" while nothing is resolved.
				if (ResolvedLDE != null)
					return ResolvedLDE.PropertyValues[DirectoryAttributes.DistinguishedName][0] as string;
				else
					return "";
			}
			set
			{
				// Loads the entry and shows its name without changing ResolutionStatus. The
				// resulting TextChanged matches ProgrammaticText, so no search starts.
				ResolvedLDE = LocalDirectoryEntry.Create(value, BuildRequiredPropertyList());
				ProgrammaticText = new LocalDirectoryEntryPresentation(ResolvedLDE).Name;
			}
		}

		/// <summary>
		/// Compares the text up to the caret, ignoring case, first with the display name and then
		/// with each resolve property's first value; the first hit wins, and "" means no match.
		/// Typing "JO" with the caret at 2 matches "John Smith" because the fragment "Jo" compares
		/// equal. A value shorter than the prefix matches only if it equals the whole prefix.
		/// </summary>
		string MatchUserTextWithResolvedLDE()
		{
			string strMatch = "";

			string ldeString = new LocalDirectoryEntryPresentation(ResolvedLDE).Name;

			string fragment = ldeString.Substring(0, Math.Min(TextBox.SelectionStart, ldeString.Length));

			if (StringComparer.CurrentCultureIgnoreCase.Compare(fragment, TextBox.Text.Substring(0, TextBox.SelectionStart)) == 0)
			{
				strMatch = ldeString;
			}

			if (strMatch.Length == 0)
			{
				foreach (string property in PropertiesToResolve)
				{
					if (ResolvedLDE.PropertyValues[property].Count > 0)
					{
						ldeString = ResolvedLDE.PropertyValues[property][0].ToString();

						fragment = ldeString.Substring(0, Math.Min(TextBox.SelectionStart, ldeString.Length));

						if (StringComparer.CurrentCultureIgnoreCase.Compare(fragment, TextBox.Text.Substring(0, TextBox.SelectionStart)) == 0)
						{
							strMatch = ldeString;
							break;
						}
					}
				}
			}

			return strMatch;
		}

		uint MaxCandidates
		{
			get
			{
				return _maxCandidates;
			}
			set
			{
				_maxCandidates = value;
			}
		}


		/// <summary>
		/// Called on the search thread, then re-invoked synchronously on the UI thread unless the
		/// search was cancelled. The first entry becomes ResolvedLDE. From the second entry on,
		/// each new entry sets Ambiguous again, which rebuilds the menu.
		/// </summary>
		private void OnEntryFound(Object sender, DirectoryEntryFoundEventArgs args)
		{
			if (TextBox.InvokeRequired)
			{
				LocalDirectoryEntrySet.DirectoryEntryFound proc = OnEntryFound;

				if (! args.CancelSearch)
					TextBox.Invoke(proc, new object[] {sender, args});

				return;
			}

			_candidates.Add(args.LDE);

			if (ResolvedLDE == null)
				ResolvedLDE = args.LDE;

			if (_candidates.Count > 1)
				ResolutionStatus = ResolutionStatus.Ambiguous;

			// With the default of 10, the tenth entry stops and releases the search.
			if (_candidates.Count >= MaxCandidates)
				CancelSearch();
		}

		/// <summary>
		/// An exception gives Error and no entry, and no entry gives NotResolved. One entry gives
		/// Resolved, while an Ambiguous status is left in place.
		/// </summary>
		void OnSearchComplete(Object sender, DirectoryEntrySearchCompleteEventArgs args)
		{
			if (TextBox.InvokeRequired)
			{
				AsyncLocalDirectoryEntrySet.DirectorySearchComplete proc =
					OnSearchComplete;

				TextBox.Invoke(proc, new object[] {sender, args});

				return;
			}

			if (args.Exception != null)
			{
				Exception = args.Exception;
				ResolvedLDE = null;
				ResolutionStatus = ResolutionStatus.Error;
			}
			else if (ResolvedLDE == null)
			{
				ResolutionStatus = ResolutionStatus.NotResolved;
			}
			else if (ResolutionStatus != ResolutionStatus.Ambiguous)
				ResolutionStatus = ResolutionStatus.Resolved;
		}

		bool DeletePending
		{
			get
			{
				return _deletePending;
			}
			set
			{
				_deletePending = value;
			}
		}

		bool ProgrammaticTextSet
		{
			get
			{
				return _programmaticTextSet;
			}
			// Clearing the flag also forgets the text, so a stale value cannot match a later edit.
			set
			{
				_programmaticTextSet = value;

				if (! _programmaticTextSet)
					_programmaticText = "";
			}
		}

		string ProgrammaticText
		{
			get
			{
				return _programmaticText;
			}
			set
			{
				// The flag is set before TextBox.Text, because that assignment raises TextChanged
				// at once and OnTextChanged reads the flag.
				_programmaticTextSet = true;
				_programmaticText = value;
				if (TextBox != null)
					TextBox.Text = value;
			}
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Restores the selection saved on focus loss, so an autocompleted tail stays selected
		/// after the box regains focus.
		/// </summary>
		void TextBox_GotFocus(object sender, EventArgs e)
		{
			TextBox.SelectionStart = CachedSelectionStart;
			TextBox.SelectionLength = CachedSelectionLength;
		}


		void TextBox_LostFocus(object sender, EventArgs e)
		{
			CachedSelectionStart = TextBox.SelectionStart;
			CachedSelectionLength = TextBox.SelectionLength;
		}

		private LocalDirectoryEntry _searchRoot;
		private LocalDirectoryEntry _resolvedLDE;
		private string _ldapFilter;
		private string _programmaticText;
		private bool _programmaticTextSet;
		private bool _deletePending;

		readonly StringCollection _propertiesToResolve = new StringCollection();
		readonly StringCollection _requiredProperties = new StringCollection();

		readonly List<LocalDirectoryEntry> _candidates = new List<LocalDirectoryEntry>();
		private int _cachedSelectionStart;
		private int _cachedSelectionLength;
		private ResolutionStatus _resolutionStatus;
		private Exception _exception;
		private bool _multiSelect;
		private ContextMenu _defaultContextMenu;
		/// <summary>
		/// Limit used by OnEntryFound to stop a search early.
		/// </summary>
		private uint _maxCandidates = 10;

		public DirectoryEntryResolution()
		{
			// Subscribed first, so the ResolutionStatus setter always has a handler to raise.
			ResolutionStatusChange += OnResolutionStatusChange;

			PropertiesToResolve.Add(DirectoryAttributes.DisplayName);
			PropertiesToResolve.Add(DirectoryAttributes.CN);
			PropertiesToResolve.Add(DirectoryAttributes.Mail);
			PropertiesToResolve.Add(DirectoryAttributes.Name);
		}

		int CachedSelectionStart
		{
			get
			{
				return _cachedSelectionStart;
			}
			set
			{
				_cachedSelectionStart = value;
			}
		}

		int CachedSelectionLength
		{
			get
			{
				return _cachedSelectionLength;
			}
			set
			{
				_cachedSelectionLength = value;
			}
		}

		public LocalDirectoryEntry SelectedItem
		{
			get
			{
				return _resolvedLDE;
			}
			set
			{
				// Null gives None, which empties the text. Otherwise the entry is marked Resolved
				// and its name is shown as programmatic text.
				ResolvedLDE = value;

				if (ResolvedLDE == null)
					ResolutionStatus = ResolutionStatus.None;
				else
				{
					ResolutionStatus = ResolutionStatus.Resolved;
					ProgrammaticText = new LocalDirectoryEntryPresentation(ResolvedLDE).Name;
				}
			}
		}

		internal LocalDirectoryEntry ResolvedLDE
		{
			get
			{
				return _resolvedLDE;
			}
			// Raises nothing; callers set ResolutionStatus themselves.
			set
			{
				_resolvedLDE = value;
			}
		}

		public Exception Exception
		{
			get
			{
				return _exception;
			}
			set
			{
				// Set only when an async search fails; a later success leaves it unchanged.
				_exception = value;
			}
		}
		#endregion

		#region Event handling

		// Hack to extend underline

		private void TextBox_KeyUp(object sender, KeyEventArgs e)
		{
			// Invalidate followed by Update repaints at once, so the paint message reaches WndProc
			// and the underline follows the new text and caret now.
			TextBox.Invalidate();
			TextBox.Update();
		}

		private void TextBox_MouseUp(object sender, MouseEventArgs e)
		{
			TextBox.Invalidate();
			TextBox.Update();
		}

		#endregion
		#region IDisposable Members

		public void Dispose()
		{
			// Releases the search set; the subclassed handle is not released here.
			if (_ldeSet != null)
				_ldeSet.Dispose();
		}

		#endregion
	}
}
