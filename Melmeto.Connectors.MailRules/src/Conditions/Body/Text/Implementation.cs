/*
 * Tests at submission whether the message body matches the configured text list. The body stream
 * is first checked for size and charset. It is then converted to plain text according to its
 * format (HTML, RTF or plain text) and written into a StringWriter. When the field option asks for
 * the part above the reply separator or below the reply, the body is instead parsed into a
 * document and split, and only that part is written. The collected text then goes to
 * TextListTester with the same configuration.
 */
using System;
using System.Text;
using System.IO;

using Microsoft.Exchange.Data.TextConverters;

using Melmeto.Data.Converters;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.DOM.Rtf;
using Melmeto.Data.DOM.PlainText;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Disclaimers;
using Melmeto.Messaging;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.Body.Text
{
	public class Implementation : MailRulesConditionImplementation
	{
		/// <summary>
		/// 1 * 1024 * 1024 = 1,048,576 bytes; the warning reports this limit as 1024KB.
		/// </summary>
		private const int MaxLength = 1 * 1024 * 1024;

		public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
		{
			using(StringWriter body = new StringWriter())
			{
				using(Stream contentStream = message.Envelope.Message.Body.ContentReadStream.GetReadOnly())
				{
					// Oversized bodies are not scanned: a warning is raised and the condition
					// counts as not met.
					if (contentStream.Length > MaxLength)
					{
						message.Operation.Warning(string.Format("The condition {0} cannot be tested for this message. The message body is greater than {1}KB.", Configuration.ToString(), (1024).ToString()));
						return false;
					}

					Encoding inputEncoding;

					// An unknown charset name also gives a warning and a false result instead of a
					// guessed encoding.
					if(!Microsoft.Exchange.Data.Globalization.Charset.TryGetEncoding(message.Envelope.Message.Body.CharsetName, out inputEncoding))
					{
						message.Operation.Warning(string.Format("The condition {0} cannot be tested for this message. The character set ({1}) is not supported on this system.", Configuration.ToString(), message.Envelope.Message.Body.CharsetName));
						return false;
					}

					string fieldOption = ((MailRulesTextListConditionConfiguration)Configuration).FieldOption;

					if (message.Envelope.Message.Body.BodyFormat == BodyFormat.HTML)
					{
						if (DocumentShouldBeSplit(fieldOption))
						{
							HtmlDocument document = new HtmlDocument(contentStream, inputEncoding);
							SplitDocument(fieldOption, document, body);
						}
						else
						{
							HtmlToText converter = new HtmlToText(TextExtractionMode.ExtractText);
							converter.InputEncoding = inputEncoding;
							converter.Convert(contentStream, body);
						}
					}
					else if (message.Envelope.Message.Body.BodyFormat == BodyFormat.RTF)
					{
						if (DocumentShouldBeSplit(fieldOption))
						{
							// The RTF path reads with code page 1252 and does not use the encoding
							// resolved above.
							RtfDocument document = new RtfDocument(contentStream, System.Text.Encoding.GetEncoding(1252), false);
							SplitDocument(fieldOption, document, body);
						}
						else
						{
							RtfToText converter = new RtfToText(TextExtractionMode.ExtractText);
							converter.Convert(contentStream, body);
						}
					}
					else if (message.Envelope.Message.Body.BodyFormat == BodyFormat.PlainText)
					{
						if (DocumentShouldBeSplit(fieldOption))
						{
							PlainTextDocument document = new PlainTextDocument(contentStream, inputEncoding);
							SplitDocument(fieldOption, document, body);
						}
						else
						{
							TextToText converter = new TextToText(TextToTextConversionMode.ConvertCodePageOnly);
							converter.InputEncoding = inputEncoding;
							converter.Convert(contentStream, body);
						}
					}
					else
					{
						message.Operation.Warning(string.Format("The condition {0} cannot be tested for this message. The message does not have a supported body format.", Configuration.ToString()));
						return false;
					}
				}

				// Runs after the content stream is disposed; only the text already written to body
				// is tested.
				return TextListTester.Test(body.ToString(), (MailRulesTextListConditionConfiguration)Configuration);
			}
		}

		private static bool DocumentShouldBeSplit(string fieldOption)
		{
			return fieldOption == Resources.Strings.fieldOptionsAboveReplySeparator || fieldOption == Resources.Strings.fieldOptionsBelowReply ;
		}

		/// <summary>
		/// Splits the document at the separator. The body gets the relevant part of the split.
		/// </summary>
		private void SplitDocument(string fieldOption, IMelmetoDOM document, TextWriter body)
		{
			// With any other option nothing is written, so the body stays empty.
			if (!DocumentShouldBeSplit(fieldOption))
			{
				return;
			}

			IMelmetoDOM above, below;
			// Falls back to default Disclaimers.Settings when the policy's capability settings are
			// of another type, so the split still has settings to read its splitter from.
			Disclaimers.Settings settings = Configuration.Condition.Policy.Capability.Settings as Disclaimers.Settings ?? new Disclaimers.Settings();
			document.Split(settings.DOMSplitter, out above, out below, false);

			// Only one half is written: above the separator for the above option, below for the
			// below-reply option.
			if (fieldOption == Resources.Strings.fieldOptionsAboveReplySeparator)
			{
				body.Write(above.Text);
			}
			else if (fieldOption == Resources.Strings.fieldOptionsBelowReply)
			{
				body.Write(below.Text);
			}
		}

		protected override void DefineProperties()
		{
			// No configuration required
		}
	}
}
