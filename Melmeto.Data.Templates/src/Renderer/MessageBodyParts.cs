/*
 * Exposes the current message's body, and the parts before and after a split point, as
 * IFormatWriter values that a template can insert. The body is parsed from Message.Body on the
 * first read that needs it and kept, and each split result is kept as well. Because of that
 * caching, Message, UseOriginalBody and DOMSplitter should be set before the first read, since
 * later changes do not re-parse. When UseOriginalBody is false, every body property returns a new
 * plain-text document holding only MessagePartSeparator and never touches the message.
 */
using System;
using System.Text;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.DOM.PlainText;
using Melmeto.Data.DOM.Rtf;
using Melmeto.Messaging;

namespace Melmeto.Data.Templates.Renderer
{
    public sealed class MessageBodyParts
    {
        #region Public Constants

        public static readonly string ReplySeparatorPropertyName = @"Connectors.MailRules.Disclaimers.Options.ReplySeparator";

        /// <summary>
        /// Used as the whole text of each plain-text document returned when the original body is
        /// not used.
        /// </summary>
        public const string MessagePartSeparator = "0cb16fd7d0244b67815042981c3ac6b2";

        #endregion

        #region Private Variables

        private IMelmetoDOM _originalBody;

        private DOMSplitter _domSplitter;

        /// <summary>
        /// These three parts are filled by EnsureSplitIsAvailable: without a splitter the upper
        /// part is the whole body, and with one only the reply-including split writes it.
        /// </summary>
        private IMelmetoDOM _originalBodyAbove;

        private IMelmetoDOM _originalBodyBelow;

        private IMelmetoDOM _originalBodyBelowWithReply;

        private Encoding _bodyEncoding;

        #endregion

        #region Public Properties        

        public IMessage Message { get; set; }

        public bool UseOriginalBody { get; set; }

        public IFormatWriter OriginalMessage
        {
            get
            {
                if (UseOriginalBody)
                {
                    EnsureOriginalIsAvailable();
                    // The as cast gives null if the parsed document does not implement
                    // IFormatWriter.
                    return _originalBody as IFormatWriter;
                }

                //Make a new instance, so we don't step on our own feet using the same cached instance.
                return new PlainTextDocument(MessagePartSeparator);
            }
        }

        public IFormatWriter MessageAboveSeparator
        {
            get
            {
                if (UseOriginalBody)
                {
                    // Asks for the reply-including split because that is the only split that
                    // writes _originalBodyAbove.
                    EnsureSplitIsAvailable(true);
                    return _originalBodyAbove as IFormatWriter;
                }
                else
                {
                    //Make a new instance, so we don't step on our own feet using the same cached instance.
                    return new PlainTextDocument(MessagePartSeparator);
                }
            }
        }

        public IFormatWriter MessageBelowSeparator
        {
            get
            {
                if (UseOriginalBody)
                {
                    // Runs the split that keeps the reply out of the lower part; that split's
                    // upper part is discarded.
                    EnsureSplitIsAvailable(false);
                    return _originalBodyBelow as IFormatWriter;
                }

                //Make a new instance, so we don't step on our own feet using the same cached instance.
                return new PlainTextDocument(MessagePartSeparator);
            }
        }

        public IFormatWriter MessageBelowSeparatorWithReply
        {
            get
            {
                if (UseOriginalBody)
                {
                    EnsureSplitIsAvailable(true);
                    return _originalBodyBelowWithReply as IFormatWriter;
                }

                //Make a new instance, so we don't step on our own feet using the same cached instance.
                return new PlainTextDocument(MessagePartSeparator);
            }
        }

        /// <summary>
        /// Returns the same fixed notice text whatever the message or settings, as a new document
        /// on each read.
        /// </summary>
        public IFormatWriter ReplySeparator
        {
            get
            {
                return new PlainTextDocument("Reply separator has been deprecated. Please remove the field from your template");
            }
        }

        public DOMSplitter DOMSplitter { get { return _domSplitter; } set { _domSplitter = value; } }

        /// <summary>
        /// The encoding is looked up once and cached, and UTF-8 is used when the body reports none;
        /// reading it needs Message to be non-null.
        /// </summary>
        private Encoding BodyEncoding
        {
            get
            {
                if (_bodyEncoding == null)
                {
                    _bodyEncoding = MessageEncoding.GetInputBodyEncoding(Message.Body);
                }

                if (_bodyEncoding == null)
                {
                    _bodyEncoding = Encoding.UTF8;
                }

                return _bodyEncoding;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Parses only once: after the first call _originalBody is never rebuilt, even if Message
        /// is replaced.
        /// </summary>
        private void EnsureOriginalIsAvailable()
        {
            if (_originalBody != null)
            {
                return;
            }

            if (Message != null)
            {
                // HTML and plain text are read with the body's own encoding, RTF with code page
                // 1252, and any other format is read as plain text.
                switch (Message.Body.BodyFormat)
                {
                    case BodyFormat.Html:
                        _originalBody = new HtmlDocument(Message.Body.ContentReadStream.GetReadOnly(), BodyEncoding);
                        break;

                    case BodyFormat.Rtf:
                        _originalBody = new RtfDocument(Message.Body.ContentReadStream.GetReadOnly(), Encoding.GetEncoding(1252), false);
                        break;

                    default:
                        _originalBody = new PlainTextDocument(Message.Body.ContentReadStream.GetReadOnly(), BodyEncoding);
                        break;
                }
            }
            else
            {
                // Without a message the body is an empty plain-text document, so the split logic
                // always has a document to work on.
                _originalBody = new PlainTextDocument(String.Empty);
            }
        }

        private void EnsureSplitIsAvailable(bool includeReplyInBelow)
        {
            EnsureOriginalIsAvailable();

            // With no splitter there is nothing to cut: the whole body counts as the upper part
            // and both lower parts are empty, and the null check keeps this from being repeated.
            if (_domSplitter == null)
            {
                if (_originalBodyAbove == null)
                {
                    _originalBodyAbove = _originalBody;
                    _originalBodyBelow = new PlainTextDocument(string.Empty);
                    _originalBodyBelowWithReply = new PlainTextDocument(string.Empty);
                }
            }
            else
            {
                if (includeReplyInBelow)
                {
                    // Each flavour of split runs at most once. Only this one writes
                    // _originalBodyAbove.
                    if (_originalBodyBelowWithReply == null)
                    {
                        // The true flag keeps the reply in the lower part; the upper part produced
                        // here is what MessageAboveSeparator returns.
                        _originalBody.Split(_domSplitter, out _originalBodyAbove, out _originalBodyBelowWithReply, true);
                    }
                }
                else
                {
                    if (_originalBodyBelow == null)
                    {
                        IMelmetoDOM aboveWithoutReply;
                        // The upper part goes into a local that is thrown away, so this split
                        // cannot overwrite the one kept from the reply-including split.
                        _originalBody.Split(_domSplitter, out aboveWithoutReply, out _originalBodyBelow, false);
                    }
                }
            }
        }

        #endregion
    }
}
