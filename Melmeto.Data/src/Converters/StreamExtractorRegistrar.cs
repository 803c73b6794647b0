/*
 * Builds one shared list of parser instances on first access and returns that same list
 * afterwards. A static lock ensures that concurrent first calls create it only once.
 */
using System.Collections.Generic;
using Melmeto.Common.Extensions;


namespace Melmeto.Data.Converters
{
    public class StreamExtractorRegistrar
    {
        static object _theDoor = new object();

        static List<IStreamParser> _colParsers;
        public static List<IStreamParser> StreamParsers
        {
            get
            {
                lock (_theDoor)
                {
                    if (_colParsers == null)
                    {
                        // The field is assigned before it is filled because
                        // InitializeParserCollection adds to it through the field.
                        _colParsers = new List<IStreamParser>();
                        InitializeParserCollection();
                    }
                    return _colParsers;
                }
            }
        }

        private static void InitializeParserCollection()
        {
            _colParsers.Add(new Extractors.Specializations.Images());
            _colParsers.Add(new Melmeto.Data.DOM.Rtf.RtfDocument());
            _colParsers.Add(new Extractors.Specializations.AbodePDF());
            _colParsers.Add(new Extractors.Specializations.MicrosoftOutlook());
            _colParsers.Add(new Extractors.Specializations.MicrosoftPowerPoint2003());
            _colParsers.Add(new Extractors.Specializations.MicrosoftWord2003());
            _colParsers.Add(new Extractors.Specializations.MicrosoftExcel2003());
            _colParsers.Add(new Extractors.Specializations.MicrosoftPublisher2003());
            // The Office package parsers, with their folder checks, come before the plain Zip
            // parser, which accepts any archive, so a list walked from the front reaches the
            // narrower checks first.
            _colParsers.Add(new Extractors.Specializations.MicrosoftPowerPoint2007());
            _colParsers.Add(new Extractors.Specializations.MicrosoftWord2007());
            _colParsers.Add(new Extractors.Specializations.MicrosoftExcel2007());
            _colParsers.Add(new Extractors.Specializations.Zip());
        }

    }
}
