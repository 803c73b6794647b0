/*
 * Hooks RTF-to-HTML conversion into the RTF document model when the connector is initialized; the
 * converter hands the work to the Exchange text converter.
 */
using System;

using Melmeto.Common;
using Melmeto.Data.DOM.Rtf;
using Melmeto.PolicyProcessingEngine;
using System.IO;
using System.Text;
using Microsoft.Exchange.Data.TextConverters;

namespace Melmeto.Connectors.MailRules
{
    public class Setup : ConnectorSetup
    {
        public override void Initialize(MelmetoDeclaration declaration, ConnectorDeclaration connectorDeclaration)
        {
            // Registration happens on connector initialization; no UI startup checks are
            // performed.
            RtfDocument.RegisterRtfToHtmlConverter(new RtfToHtmlConverter ());
        }

        public override void PerformUIStartupChecks(IPPEUIController uiController, Connector connector)
        {
        }
    }

    public class RtfToHtmlConverter : RtfDocument.IConvertRtfToHtml
    {
        public void Convert(Stream input, TextWriter output, Encoding outputEncoding)
        {
            // Writes output in the caller's encoding, with HTML de-encapsulation turned off.
            new RtfToHtml {EnableHtmlDeencapsulation = false, OutputEncoding = outputEncoding}.Convert(input, output);
        }
    }
}
