using System;
using System.Collections.Generic;
using Melmeto.Data.DOM.Rtf.ControlWords;
using System.IO;
using Melmeto.Data.Converters;
using FormatBase = Melmeto.Data.DOM.Rtf.ControlWords.FormatBase;
using System.Text;
using Melmeto.Common;
using Melmeto.Compression;
using System.Xml;

namespace Melmeto.Data.DOM.Rtf
{
	/// <summary>
	/// Contains children words and groups
	/// </summary>
	public class RtfGroup : RtfBase, ICloneable
	{
		#region Delegates
		public delegate void GroupParseCompleteHandler(object sender, MelmetoEventArgs args);
		#endregion

		#region initialize
		internal RtfGroup(RtfGroup parentGroup)
			: base(parentGroup)
		{
		}
		#endregion

		#region parsing
		internal void Parse(TextReader reader, bool autoComplete)
		{
			Parse( new Melmeto.Data.Converters.TokenReader(reader), autoComplete);
		}
		
		internal void Parse(Melmeto.Data.Converters.TokenReader reader, bool autoComplete)
		{
			// The opening brace is consumed only if present, so Parse works whether the reader is
			// on "{" or already past it.
			if (reader.FirstChar == '{')
			{
				reader.Advance();
			}
			while (reader.DataRemains)
			{
				switch (reader.FirstChar)
				{
					case '{':
						// Nesting is capped through Depth to stop unbounded recursion on deeply
						// nested input.
						if ((ParentGroup != null) && (ParentGroup.Depth >= 512))
						{
							throw new StackOverflowException("Rtf document too complex");
						}
						// Pending text is closed before every non-text token so that children keep
						// their source order.
						CloseTextBlock();
						HandleGroup(reader, autoComplete);
						break;
					case '}':
						CloseTextBlock();					
						reader.Advance();

						// The event fires only on an explicit closing brace, not when input runs
						// out under autoComplete.
						if (OnGroupParseComplete != null)
						{
							OnGroupParseComplete(this, new MelmetoEventArgs());
						}
						return;
					case '\\':
						CloseTextBlock();
						HandleControlWordOrSymbol(reader);
						break;
					// Raw line breaks are not content in RTF; they end the current text block and
					// are dropped.
					case '\r':
					case '\n':
						CloseTextBlock();					
						reader.Advance();
						break;
					default:
						HandleText(reader);
						break;
				}
			}
			// With autoComplete, the end of input closes the group as if "}" had been read.
			if (!autoComplete)
			{
				throw new FormatException("Invalid RTF. RTF Groups must end with '}'. This document was not balanced correctly, and may be due to embedded images composed using Word 2003 "
					+ "in Outlook 2003. Try switching to the outlook editor to resolve this issue.");
			}
			CloseTextBlock();
		}

		private void HandleGroup(Melmeto.Data.Converters.TokenReader reader, bool autoComplete)
		{
			RtfGroup group = new RtfGroup(this);
			// The child inherits state before it parses, so its control words see the parent's
			// flags, document and encoding.
			group.DuplicateState(this);
			if (this.ParentGroup != null)
			{
				// Depth is set only when this group has a parent, so the root's direct children
				// keep a depth of 0.
				group.Depth = this.Depth + 1;
			}
			group.Parse(reader, autoComplete);
			// The child is added only after its own parse finishes.
			Children.Add(group);
		}

		private void HandleControlWordOrSymbol(Melmeto.Data.Converters.TokenReader reader)
		{
			RtfControlWord cw = RtfControlWord.Parse(reader, this);
			cw.DuplicateState(this);
			Children.Add(cw);

			// Only the first control word is recorded; later words do not replace it.
			if (m_firstWord == null)
			{
				m_firstWord = cw;
			}
		}

		private void HandleText(Melmeto.Data.Converters.TokenReader reader)
		{
			if (m_currentText == null)
			{
				m_currentText = new StringBuilder();
			}
			m_currentText.Append(reader.FirstChar);
			reader.Advance();
		}

		/// <summary>
		/// Finish building the current text block
		/// </summary>
		private void CloseTextBlock()
		{
			if (m_currentText == null)
			{
				return;
			}
			RtfTextBlock tb = new RtfTextBlock(m_currentText.ToString(), this);
			tb.DuplicateState(this);
			Children.Add(tb);
			m_currentText = null;
		}
		#endregion parsing

		#region state functions
		protected virtual void DuplicateState(RtfGroup from)
		{
			this.IsHTML = from.IsHTML;
			this.IsUnknown = from.IsUnknown;
			this.IsOpaque = from.IsOpaque;
			this.OwnerDocument = from.OwnerDocument;
			this.OutputLineBeforeGroup = from.OutputLineBeforeGroup;
			this.ContributesToTextRendering = from.ContributesToTextRendering;
			this.Encoding = from.Encoding;
			this.IgnoreTextInHTML = from.IgnoreTextInHTML;
			this.SeparateTextBlocksWithLineBreak = from.SeparateTextBlocksWithLineBreak;

			base.DuplicateState(from);
		}
		#endregion

		internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
		{
			// Encoding and OutputInText are saved so that changes made inside this group do not
			// leak to its siblings.
			Encoding oldEncode = writer.Encoding;
			bool oldOutputInText = writer.OutputInText;

			if (Encoding != null)
			{
				writer.SetEncoding = this.Encoding;
			}
			if (ContributesToTextRendering)
			{
				// TextPos and TextEnd record plain-text offsets that caret mapping relies on.
				this.TextPos = writer.NumWritten;
				int htmlWidth = writer.UnicodeWidth;
				foreach (RtfBase child in Children)
				{
					child.Write(writer);
				}
				// The Unicode skip width is restored after the children, because a change made
				// inside a group is scoped to that group.
				writer.UnicodeWidth = htmlWidth;
				this.TextEnd = writer.NumWritten;
			}
			else if (this.FirstWordDoesTextRendering)
			{
				this.TextPos = writer.NumWritten;
				this.m_firstWord.Write(writer);
				this.TextEnd = writer.NumWritten;
			}

			writer.SetEncoding = oldEncode;
			writer.OutputInText = oldOutputInText;
		}

		internal override void Write(WhitespaceSkipWriter<RtfTextWriter> writer)
		{
			// RtfPos and RtfEnd record offsets in the RTF output, and RtfPos includes any leading
			// line break.
			this.RtfPos = writer.NumWritten;
			if (OutputLineBeforeGroup && ParentGroup != null)
			{
				writer.Write("\r\n");
			}
			// A brace delimits a control word, so no separating space is needed.
			writer.NeedsSpace = false; //we know this is start of group, so can't need space
			writer.Write('{');
			foreach (RtfBase child in Children)
			{
				child.Write(writer);
			}
			writer.Write('}');
			writer.NeedsSpace = false; //we know this was end of group

			this.RtfEnd = writer.NumWritten;
		}

		internal override void Write(UnicodeSkipWriter<HtmlTextWriter> writer)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		#region accessors
		/// <summary>
		/// Document this RtfGroup is owned by
		/// </summary>
		public RtfDocument OwnerDocument
		{
			get 
			{
				if (m_ownerDocument == null)
				{
					return null;
				}
				return m_ownerDocument.Target as RtfDocument;
			}
			// A weak reference keeps groups from holding their document alive.
			set { m_ownerDocument = new WeakReference(value); }
		}

		/// <summary>
		/// children of this group
		/// </summary>
		public List<RtfBase> Children
		{
			get { return m_children; }
		}

		/// <summary>
		/// Manipulates the data in the children for this object
		/// </summary>
		public string RtfText
		{
			set
			{
				// Parsing appends to the existing children, and a missing "}" throws because
				// autoComplete is false.
				this.Parse(new StringReader(value), false);
			}
		}
		#endregion

		#region parsing state

		/// <summary>
		/// Is this an html group (object with object data)
		/// </summary>
		internal bool IsHTML
		{
			get { return m_fHTML; }
			set { m_fHTML = value; }
		}

		/// <summary>
		/// Is the data in this group unknown (a style sheet)
		/// </summary>
		internal bool IsUnknown
		{
			get { return m_fUnknown; }
			set { m_fUnknown = value; }
		}

		internal bool OutputLineBeforeGroup
		{
			get { return m_fOutputLineBeforeGroup; }
			set { m_fOutputLineBeforeGroup = value; }
		}

		internal bool ContributesToTextRendering
		{
			get { return m_fContributesToTextRendering; }
			set { m_fContributesToTextRendering = value; }
		}

		internal bool SeparateTextBlocksWithLineBreak
		{
			get { return m_fSeparateTextBlocksWithLineBreak; }
			set { m_fSeparateTextBlocksWithLineBreak = value; }
		}

		internal bool IsOpaque
		{
			get { return m_fOpaque; }
			set { m_fOpaque = value; }
		}

		/// <summary>
		/// Used for hidden text groups, which are opaque in that their children aren't relevant, but also do not contribute to the text
		/// </summary>
		internal bool FirstWordDoesTextRendering
		{
			get { return m_fFirstWordDoesTextRendering; }
			set { m_fFirstWordDoesTextRendering = value; }
		}

		#endregion

		#region parsing contents
		/// <summary>
		/// looks through all of the children and returns the first text block, or null
		/// </summary>
		internal RtfTextBlock FirstText
		{
			get
			{
				foreach (RtfBase rtfBase in this.Children)
				{
					if (rtfBase is RtfTextBlock)
					{
						return rtfBase as RtfTextBlock;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Looks through the first control words(sometimes more than one word decide the behaviour), this is the handle to that word
		/// </summary>
		internal RtfControlWord FirstWord
		{
			get { return m_firstWord; }
			set { m_firstWord = value; }
		}

		internal System.Text.Encoding Encoding
		{
			get { return m_encoding; }
			set { m_encoding = value; }
		}

		#endregion

		#region depth
		/// <summary>
		/// Aproximate depth of this group within the hierarchy
		/// </summary>
		internal int Depth
		{
			get { return m_depth; }
			set { m_depth = value; }
		}
		#endregion

		#region Find

		/// <summary>
		/// From this group, searches through all the children to find the first RtfControlWord of a specific type
		/// </summary>
		/// <param name="typeOfWord">System.Type object of a type of RtfControlWord to find</param>
		/// <returns></returns>
		internal RtfControlWord FindWord(Type typeOfWord)
		{
			foreach(RtfBase child in Children)
			{
				if (typeOfWord.IsAssignableFrom(child.GetType()))
				{
					return child as RtfControlWord;
				}
			}

			return null;
		}

		#endregion

		#region Selection
		internal override RtfDocument.CaretFindState CaretPosToRtfPos(int caretPos, RtfDocument.CaretFindPosition findPos, ref int foundPos)
		{
			// An unknown group with no text cannot hold the caret.
			if (IsUnknown && this.TextLen == 0)
			{
				return RtfDocument.CaretFindState.notfound;
			}

			if (caretPos == -1)
			{
				// A caret of -1 means the last character; a TextEnd of 10 gives 9.
				caretPos = TextEnd.Value > 0 ? TextEnd.Value - 1 : 0;
			}
			if (!this.IntersectsTextPos(caretPos, false))
			{
				return RtfDocument.CaretFindState.notfound;
			}

			bool foundResult = false;
			// Opaque, unknown and root-flag cases resolve to this group's boundaries instead of
			// searching its children.
			if (this.IsOpaque)
			{
				foundResult = true;
			}
			else if (this.IsUnknown)
			{
				foundResult = true;
			}
			else if (((findPos & RtfDocument.CaretFindPosition.root_flag) == RtfDocument.CaretFindPosition.root_flag)
				&& (this.ParentGroup != null))
			{
				foundResult = true;
			}

			if (foundResult)
			{
				switch (findPos & RtfDocument.CaretFindPosition.pos_mask)
				{
					case RtfDocument.CaretFindPosition.before:
						foundPos = RtfPos.Value;
						break;
					case RtfDocument.CaretFindPosition.after:
						foundPos = RtfEnd.Value;
						break;
				}
				return RtfDocument.CaretFindState.found;
			}

			// Children are searched from last to first, so the later child wins at a shared
			// boundary.
			for (int t = Children.Count - 1; t >= 0; --t)
			{
				if (Children[t].CaretPosToRtfPos(caretPos, findPos, ref foundPos) == RtfDocument.CaretFindState.found)
				{
					return RtfDocument.CaretFindState.found;
				}
			}

			// For an empty root, the caret goes just before the closing brace.
			if ((this.ParentGroup == null) && (this.TextLen == 0))
			{
				foundPos = RtfEnd.Value - 1;
				return RtfDocument.CaretFindState.found;
			}

			return RtfDocument.CaretFindState.notfound;
		}

		internal int FindFormatting(Formatting formatToFind, int iStartPos, Formatting currentFormat, RtfDocument.CaretFindPosition findPos)
		{
			if ((RtfEnd < iStartPos) && (RtfEnd != null))
			{
				return -1;
			}

			foreach (RtfBase rtfBase in this.Children)
			{
				if (rtfBase is RtfGroup)
				{
					RtfGroup childGroup = rtfBase as RtfGroup;

					// Each child group works on a copy, so its formatting does not escape the
					// group's scope.
					Formatting newDepthFormatting = new Formatting(currentFormat);

					int foundResult = childGroup.FindFormatting(formatToFind, iStartPos, newDepthFormatting, findPos);
					if (foundResult == -1)
					{
						continue;
					}
					return foundResult;
				}
				if (rtfBase is FormatBase)
				{
					// Format words that end before iStartPos do not update currentFormat.
					if ((rtfBase.RtfEnd >= iStartPos) || (rtfBase.RtfEnd == null))
					{
						FormatBase formatControlWord = rtfBase as FormatBase;

						formatControlWord.UpdateFormatting(currentFormat);

						if (formatToFind.Equals(currentFormat))
						{
							// "before" returns the word's start offset; any other position returns
							// its end offset.
							return findPos == RtfDocument.CaretFindPosition.before ? (int)rtfBase.RtfPos : (int)rtfBase.RtfEnd;
						}
					}
				}
			}
			return -1;
		}

		internal bool FormattingAt(int rtfPos, Formatting formatting)
		{
			// A true result means formatting holds the state in effect at rtfPos.
			if (RtfPos >= rtfPos)
			{
				return true;
			}

			foreach (RtfBase rtfBase in this.Children)
			{
				if (rtfBase is RtfGroup)
				{
					RtfGroup childGroup = rtfBase as RtfGroup;
					Formatting newDepthFormatting = new Formatting(formatting);
					if (childGroup.FormattingAt(rtfPos, newDepthFormatting) == true)
					{
						// A nested group's formatting is copied up only when the position lies
						// inside that group.
						formatting.CopyFrom(newDepthFormatting);
						return true;
					}
				}
				else if (rtfBase is FormatBase)
				{
					if (rtfBase.RtfEnd >= rtfPos)
					{
						return true;
					}
					FormatBase formatControlWord = rtfBase as FormatBase;
					formatControlWord.UpdateFormatting(formatting);
				}
				else if (rtfBase is RtfTextBlock)
				{
					if (rtfBase.RtfEnd >= rtfPos)
					{
						return true;
					}
				}
			}
			return false;
		}

		internal void NormalizeFormatting(Formatting currentFormat)
		{
			FormatBase lastFormatControlWord = null;
			Formatting lastFormatControlWordStart = null;

			// Iterates over a copy because NormalizeSegment removes items from Children during the
			// loop.
			List<RtfBase> colCopiedChildren = new List<RtfBase>();
			colCopiedChildren.AddRange(Children);

			foreach (RtfBase rtfBase in colCopiedChildren)
			{
				if (rtfBase is RtfGroup)
				{
					NormalizeSegment(lastFormatControlWord, lastFormatControlWordStart, rtfBase, currentFormat);
					lastFormatControlWord = null;
					lastFormatControlWordStart = null;

					RtfGroup childGroup = rtfBase as RtfGroup;

					childGroup.NormalizeFormatting(new Formatting(currentFormat));
				}
				else if (rtfBase is FormatBase)
				{
					FormatBase formatControlWord = rtfBase as FormatBase;

					// A segment starts at the first format word after the last group or text, and
					// the format is captured before that word applies.
					if (lastFormatControlWord == null)
					{
						lastFormatControlWord = formatControlWord;
						lastFormatControlWordStart = new Formatting(currentFormat);
					}

					formatControlWord.UpdateFormatting(currentFormat);
				}
				else if (rtfBase is RtfTextBlock)
				{
					NormalizeSegment(lastFormatControlWord, lastFormatControlWordStart, rtfBase, currentFormat);
					
					lastFormatControlWord = null;
					lastFormatControlWordStart = null;
				}
			}

			// A trailing run of format words is handled with no end child.
			NormalizeSegment(lastFormatControlWord, lastFormatControlWordStart, null, currentFormat);
		}

		private void NormalizeSegment(RtfBase startChild, Formatting startFormat, RtfBase endChild, Formatting endFormat)
		{
			if (startChild == null)
			{
				return;
			}

			Predicate<RtfBase> predEquality = new Predicate<RtfBase>(startChild.Equals);

			int curStart = Children.FindIndex(predEquality);
			int curEnd = Children.Count - 1;
			if (endChild != null)
			{
				predEquality = new Predicate<RtfBase>(endChild.Equals);
				// The end is searched from the start index, so an earlier equal object is not
				// matched.
				curEnd = Children.FindIndex(curStart, predEquality);
			}
			for (int findex = curStart; findex <= curEnd; ++findex)
			{
				FormatBase curFormatBase = Children[findex] as FormatBase;
				if (curFormatBase != null)
				{
					if (curFormatBase.CanNormalize(startFormat, endFormat))
					{
						// The index and the bound both step back after a removal, so no child is
						// skipped.
						Children.RemoveAt(findex);
						--curEnd;
						--findex;
					}
				}
			}
		}
		#endregion

		internal override void Fragment(int rtfStart, int rtfEnd, WhitespaceSkipWriter<RtfTextWriter> writer, Formatting currentFormat)
		{
			Formatting formatting = new Formatting(currentFormat);
			// Standalone groups are written whole, with the inherited formatting passed in.
			if (OutputForStandalone(writer))
			{
				if (OutputLineBeforeGroup && ParentGroup != null)
				{
					writer.Write("\r\n");
				}
				writer.NeedsSpace = false;
				writer.Write('{');
				foreach (RtfBase child in Children)
				{
					child.Fragment(rtfStart, rtfEnd, writer, formatting);
				}
				writer.Write('}');
				writer.NeedsSpace = false;
				return;
			}

			if (!IntersectsRtfPos(rtfStart, rtfEnd))
			{
				return;
			}

			if (ParentGroup != null)
			{
				// Pending formatting is written before the brace and then reset, so it is not
				// written twice.
				formatting.Format(writer);
				formatting.CopyFrom(new Formatting());
			}

			if (this.OutputLineBeforeGroup && ParentGroup != null)
			{
				writer.Write("\r\n");
			}
			writer.NeedsSpace = false;
			writer.Write('{');
			foreach (RtfBase child in Children)
			{
				// Pending formatting is flushed just before the first child that intersects the
				// range.
				if (formatting.HasEffect && child.IntersectsRtfPos(rtfStart, rtfEnd))
				{
					formatting.Format(writer);
					formatting.CopyFrom(new Formatting());
				}
				child.Fragment(rtfStart, rtfEnd, writer, formatting);
			}
			writer.Write('}');
			writer.NeedsSpace = false;
		}

		/// <summary>
		/// Searches all children color group and color table entries and replaces the one specified by id from to id to 
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		internal void ReplaceColor(int from, int to)
		{
			foreach (RtfBase child in this.Children)
			{
				if (child is ColorBase)
				{
					ColorBase childCW = child as ColorBase;
					childCW.ReplaceColor(from, to);
				}
				else if (child is RtfGroup)
				{
					RtfGroup group = child as RtfGroup;
					group.ReplaceColor(from, to);
				}
			}
		}

		/// <summary>
		/// Searches all children of group for font table and font table entries and replaces the one specified by id from to id to 
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		internal void ReplaceFont(int from, int to)
		{
			foreach (RtfBase child in this.Children)
			{
				if (child is ControlWords.Font)
				{
					ControlWords.Font childCW = child as ControlWords.Font;
					childCW.ReplaceFont(from, to);
				}
				else if (child is RtfGroup)
				{
					RtfGroup group = child as RtfGroup;
					group.ReplaceFont(from, to);
				}
			}
		}

		/// <summary>
		/// Helper so that you can write this information more succinctly on the output window
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder("{");
			if (FirstWord != null)
			{
				builder.Append(@"\").Append(FirstWord.ToString());
				// For "{\*" groups the second child names the destination when it is a control
				// word.
				if (FirstWord.ControlWord.Equals("*") && Children.Count > 1 && Children[1] is RtfControlWord)
				{
					builder.Append(@"\").Append(((RtfControlWord)Children[1]).ControlWord);
				}
			}
			if (FirstText != null)
			{
				// Text is clipped to 100 characters to keep the output short.
				builder.Append(" [").Append(FirstText.Text.Substring(0, FirstText.Text.Length > 100 ? 100 : FirstText.Text.Length)).Append(']');
			}
			builder.AppendFormat(" {0} children", Children.Count);
			builder.Append('}');

			return builder.ToString();
		}

		#region IClonable
		public object Clone()
		{
			throw new NotImplementedException();
		}
		#endregion


		#region event handlers and members
		public event RtfGroup.GroupParseCompleteHandler OnGroupParseComplete;
		#endregion

		#region data members
		/// <summary>
		/// are we descended from an html object control word?
		/// </summary>
		private bool m_fHTML = false;
		/// <summary>
		/// are we a destination unknown to the app
		/// </summary>
		private bool m_fUnknown = false;
		/// <summary>
		/// Special RTF elements are considered opaque. We need to know when to stop parsing.
		/// </summary>
		private bool m_fOpaque = false;
		/// <summary>
		/// Output a line about the group when we write as rtf
		/// </summary>
		private bool m_fOutputLineBeforeGroup = false;
		/// <summary>
		/// would text blocks render themselves if you ignored all control words?
		/// </summary>
		private bool m_fContributesToTextRendering = true;
		/// <summary>
		/// Some blocks have a \par, but their children contribute elements. The first element should be used to generate the text if the value is true. Currently designed for \object
		/// </summary>
		private bool m_fFirstWordDoesTextRendering = false;
		/// <summary>
		/// Used during parsing as a way to tell subelements if their parent breaks content up into paragraph by using \par style tokens
		/// </summary>
		private bool m_fSeparateTextBlocksWithLineBreak = false;
		/// <summary>This is the first ControlWord the group holds.  In some cases like {\* this could be the defining symbol of the group</summary>
		private RtfControlWord m_firstWord = null;
		private System.Text.Encoding m_encoding = null;
		private int m_depth = 0;

		private WeakReference m_ownerDocument = null;
		#endregion

		#region Parsing data
		private StringBuilder m_currentText = null;
		#endregion

		#region Children
		private List<RtfBase> m_children = new List<RtfBase>();
		#endregion
	}
}
