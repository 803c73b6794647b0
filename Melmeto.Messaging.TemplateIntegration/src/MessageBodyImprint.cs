/*
 * Exposes a message's body to templates as format writers: the whole original body, the part above
 * a separator, and the parts below it. The body is parsed once, on first use, as HTML, RTF or
 * plain text depending on its format. The text encoding comes from the body's charset and falls
 * back to UTF-8. When a splitter is set, each split direction is computed on first request and
 * cached. Without a splitter, the whole body counts as above and both below parts are empty. When
 * UseOriginalBody is false, each body property returns a new empty plain-text document. The cached
 * fields are filled on first read and are never cleared by this class.
 */
using System;
using System.ComponentModel;
using System.Text;
using Melmeto.Common;
using Microsoft.Exchange.Data;
using Microsoft.Exchange.Data.Globalization;

namespace Melmeto.Messaging.TemplateIntegration
{
    public class MessageBodyImprint : Data.Templates.Imprint
    {
		#region Fields

		private Encoding bodyEncoding;
		private Data.Converters.IMelmetoDOM _originalBody;

		private Data.Converters.DOM.DOMSplitter _domSplitter;

		private Data.Converters.IMelmetoDOM _originalBodyAbove;
		private Data.Converters.IMelmetoDOM _originalBodyBelow;
		private Data.Converters.IMelmetoDOM _originalBodyBelowWithReply;

		#endregion

		#region Properties

		/// <summary>
		/// Only a false value has an effect, and it drops the message reference; the getter comes
		/// from the base class.
		/// </summary>
		public override bool PreviewMode
		{
			set
			{
				if (!value)
				{
					Message = null;
				}
			}
		}

		public IMessage Message { get; set; }

		/// <summary>
		/// Returns null when the charset cannot be resolved or the lookup throws
		/// ExchangeDataException, so BodyEncoding can substitute UTF-8. RTF bodies always get a
		/// fixed code page, and an empty charset name yields ASCII.
		/// </summary>
		private Encoding GetInputBodyEncoding(IBody body)
		{
			Encoding encoding = null;
			var foundEncoding = false;
			// try to find the charset of the message
			if (body.BodyFormat == BodyFormat.Rtf)
			{
				// RTF messages
				encoding = Encoding.GetEncoding(1252);
				foundEncoding = true;
			}
			else
			{
				try
				{
					var charset = body.CharsetName;

					if (string.IsNullOrEmpty(charset))
					{
						foundEncoding = true;
						encoding = Encoding.ASCII; // Default
					}
					else
					{
						foundEncoding = Charset.TryGetEncoding(charset, out encoding);
					}
				}
				catch (ExchangeDataException)
				{
					foundEncoding = false;
				}
			}

			if (foundEncoding)
				return encoding;

			return null;
		}

		/// <summary>
		/// Resolved once and cached; because a null result is replaced by UTF-8, later reads never
		/// consult Message again. Message must be non-null on the first read.
		/// </summary>
		public Encoding BodyEncoding
		{
			get
			{
				if (bodyEncoding == null)
					bodyEncoding = GetInputBodyEncoding(Message.Body);
				if (bodyEncoding == null)
					bodyEncoding = Encoding.UTF8;
				return bodyEncoding;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseOriginalBody
		{
			get { return _useOriginalBody; }
			set
			{
				_useOriginalBody = value;
			}
		}

		/// <summary>
		/// RTF is parsed with the same fixed code page as GetInputBodyEncoding rather than through
		/// BodyEncoding. A null Message yields an empty plain-text document, so callers always get
		/// a non-null body.
		/// </summary>
		private void EnsureOriginalIsAvailable()
		{
			if (_originalBody == null)
			{
				if (Message != null)
				{
					switch (Message.Body.BodyFormat)
					{
						case BodyFormat.Html:
							_originalBody
								= new Data.DOM.Html.HtmlDocument(Message.Body.ContentReadStream.GetReadOnly(), BodyEncoding);
							break;
						case BodyFormat.Rtf:
							_originalBody = new Data.DOM.Rtf.RtfDocument(
								Message.Body.ContentReadStream.GetReadOnly(), Encoding.GetEncoding(1252), false);
							break;
						default:
							_originalBody
								= new Data.DOM.PlainText.PlainTextDocument(Message.Body.ContentReadStream.GetReadOnly(), BodyEncoding);
							break;
					}
				}
				else
				{
					_originalBody = new Data.DOM.PlainText.PlainTextDocument(string.Empty);
				}
			}
		}

		/// <summary>
		/// Example: reading MessageAboveSeparator and then MessageBelowSeparator runs two splits,
		/// first with true and then with false. The false split discards its above part, so the
		/// above value from the first split stays in place.
		/// </summary>
		private void EnsureSplitIsAvailable(bool includeReplyInBelow)
		{
			EnsureOriginalIsAvailable();

			// if there isn't a splitter, just assume everything is above the line
			if (_domSplitter == null)
			{
				// Both below fields are filled here, which also marks them as computed for the
				// split branches further down.
				if (_originalBodyAbove == null)
				{
					_originalBodyAbove = _originalBody;
					_originalBodyBelow = new Data.DOM.PlainText.PlainTextDocument(string.Empty);
					_originalBodyBelowWithReply = new Data.DOM.PlainText.PlainTextDocument(string.Empty);
				}
				return;
			}

			// if we need to split with a message below a reply seperator. split one way, else split another
			if (includeReplyInBelow)
			{
				// Each split direction is computed once and cached on its own. Only this split
				// writes _originalBodyAbove.
				if (_originalBodyBelowWithReply == null)
					_originalBody.Split(_domSplitter,
										out _originalBodyAbove,
										out _originalBodyBelowWithReply,
										true);
			}
			else
			{
				if (_originalBodyBelow == null)
				{
					Data.Converters.IMelmetoDOM aboveWithoutReply;
					_originalBody.Split(_domSplitter,
										out aboveWithoutReply,
										out _originalBodyBelow,
										false);
				}
			}
		}

		public Data.Converters.IFormatWriter OriginalMessage
		{
			get
			{
				if (!UseOriginalBody)
					return new Data.DOM.PlainText.PlainTextDocument(string.Empty);
				EnsureOriginalIsAvailable();

				return _originalBody as Data.Converters.IFormatWriter;
			}
		}

		public Data.Converters.IFormatWriter MessageAboveSeparator
		{
			get
			{
				if (!UseOriginalBody)
					return new Data.DOM.PlainText.PlainTextDocument(string.Empty);
				EnsureSplitIsAvailable(true);

				return _originalBodyAbove as Data.Converters.IFormatWriter;
			}
		}

		public Data.Converters.IFormatWriter MessageBelowSeparator
		{
			get
			{
				if (!UseOriginalBody)
					return new Data.DOM.PlainText.PlainTextDocument(string.Empty);
				EnsureSplitIsAvailable(false);
				return _originalBodyBelow as Data.Converters.IFormatWriter;
			}
		}

		public Data.Converters.IFormatWriter MessageBelowSeparatorWithReply
		{
			get
			{
				if (!UseOriginalBody)
					return new Data.DOM.PlainText.PlainTextDocument(string.Empty);
				EnsureSplitIsAvailable(true);
				return _originalBodyBelowWithReply as Data.Converters.IFormatWriter;
			}
		}

		/// <summary>
		/// Always returns fixed notice text, whatever UseOriginalBody is, so templates that still
		/// use this field show the notice in their output.
		/// </summary>
		public Data.Converters.IFormatWriter ReplySeparator
		{
			get
			{
				return new Data.DOM.PlainText.PlainTextDocument(
					"Reply separator has been deprecated. Please remove the field from your template");
			}
		}

		/// <summary>
		/// Read by EnsureSplitIsAvailable; when it is null, the whole body counts as above the
		/// separator.
		/// </summary>
		public Data.Converters.DOM.DOMSplitter DOMSplitter
		{
			get { return _domSplitter; }
			set
			{
				_domSplitter = value;
			}
		}

		private bool _useOriginalBody = true;
		#endregion
	}
}
