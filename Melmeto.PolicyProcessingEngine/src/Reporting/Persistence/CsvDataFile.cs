/*
 * Appends and reads rows of a comma-separated file whose first line is a header made of RowId,
 * DateTimeStamp and then the caller's columns. Rows are written with a comma and a space between
 * cells and are quoted when needed. A nested character reader reads them back and handles quoting,
 * doubled quotes and both line-ending styles. Headers must be set or read before the first append,
 * because a new file gets the header line written ahead of its first row, and all records are
 * cached after one full read until the next write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Melmeto.PolicyProcessingEngine.Reporting.Persistence
{
    public class CsvDataFile
    {
        public String Filename { get; private set; }
        public Boolean IsEmpty { get; private set; }
        /// <summary>
        /// Set by SetHeaders or ReadHeaders, and null until one of them runs.
        /// </summary>
        public List<String> Headers { get; private set; }
        public CsvDataFile(String filename)
        {
            this.Filename = filename;
            // A file that exists but has no content is treated as empty.
            this.IsEmpty = !File.Exists(filename) || new FileInfo(filename).Length == 0;
        }

        /// <summary>
        /// Scans backward from the end of the file for the final line and parses only that line;
        /// the returned row is built fresh rather than taken from the cache.
        /// </summary>
        public CsvDataRow ReadLastRecord()
        {
            CsvDataRow lastDataRow = null;
            using (StreamReader streamReader = File.OpenText(this.Filename))
            {
                CsvStream stream = new CsvStream(streamReader);
                lastDataRow = new CsvDataRow(this);
                lastDataRow.Cells = new List<String>(stream.GetLastRow());
            }
            return lastDataRow;
        }

        public void AppendRecord(CsvDataRow dataRow)
        {
            this.WriteRecord(dataRow.Cells);
        }

        /// <summary>
        /// Both built-in names go in front, RowId first: given a and b, the headers become RowId,
        /// DateTimeStamp, a, b. Nothing is written to disk here.
        /// </summary>
        public void SetHeaders(IEnumerable<String> headers)
        {
            List<String> newHeaders = new List<string>(headers);
            newHeaders.Insert(0, BuiltinHeaders.DateTimeStamp);
            newHeaders.Insert(0, BuiltinHeaders.RowId);
            this.Headers = newHeaders;
        }
        /// <summary>
        /// Takes the first line of the file as the header list.
        /// </summary>
        public void ReadHeaders()
        {
            using (StreamReader streamReader = File.OpenText(this.Filename))
            {
                CsvStream stream = new CsvStream(streamReader);
                this.Headers = new List<String>(stream.GetNextRow());
            }
        }

        /// <summary>
        /// Cleared by every write, so a read after an append rereads the file.
        /// </summary>
        private IList<CsvDataRow> cachedData = null;

        /// <summary>
        /// Every line becomes a row, including the header line, so callers skip the first record.
        /// The same list is returned on each call until a write.
        /// </summary>
        public IList<CsvDataRow> ReadAllRecords()
        {
            if (cachedData == null)
            {
                this.cachedData = new List<CsvDataRow>();
                using (FileStream fstream = File.OpenRead(this.Filename))
                using (StreamReader streamReader = new StreamReader(fstream))
                {
                    CsvStream stream = new CsvStream(streamReader);
                    IEnumerable<String> values = stream.GetNextRow();
                    while (values != null)
                    {
                        CsvDataRow dataRow = new CsvDataRow(this);
                        dataRow.Cells = new List<string>(values);
                        this.cachedData.Add(dataRow);
                        values = stream.GetNextRow();
                    }
                }
            }
            return this.cachedData;
        }
        
        /// <summary>
        /// Opens and closes the file on each call and writes one line; IsEmpty becomes false
        /// afterwards.
        /// </summary>
        private void WriteRecord(IEnumerable<String> values)
        {
            cachedData = null;

            StreamWriter sw;
            if (File.Exists(this.Filename) && new FileInfo(this.Filename).Length > 0)
            {
                sw = File.AppendText(this.Filename);
            }
            else
            {
                // Headers are written only when the file is created or empty, so SetHeaders must run before
                // the first append.
                sw = File.CreateText(this.Filename);
                this.WriteValues(this.Headers, sw);
            }
            this.WriteValues(values, sw);
            sw.Close();
            sw.Dispose();
            this.IsEmpty = false;
        }

        /// <summary>
        /// Example: a cell say "hi" is written as "say ""hi""" because it contains a quote and a
        /// space, while a cell 42 is written bare. The reader accepts the comma-and-space separator
        /// because it skips spaces at the start of an item.
        /// </summary>
        private void WriteValues(IEnumerable<String> values, StreamWriter sw)
        {
            StringBuilder csvRecord = new StringBuilder();
            foreach (String value in values)
            {
                if (csvRecord.Length > 0)
                {
                    csvRecord.Append(", ");
                }

                if (value.IndexOfAny("\",\n\r ".ToCharArray()) > -1)
                {
                    // Must jump through quotes to get format right - " becomes ""
                    csvRecord.Append(String.Format("\"{0}\"", value.Replace("\"", "\"\"")));
                }
                else
                {
                    csvRecord.Append(value);
                }
            }
            csvRecord.AppendLine();
            sw.Write(csvRecord.ToString());
            sw.Flush();
        }

        /// <summary>
        /// Compares case-insensitively under the current culture.
        /// </summary>
        internal Boolean IsBuiltInHeader(String header)
        {
            return BuiltinHeaders.RowId.Equals(header, StringComparison.CurrentCultureIgnoreCase) ||
                    BuiltinHeaders.DateTimeStamp.Equals(header, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Keeps a buffer, a position and the end-of-line and end-of-stream flags across calls, so
        /// one instance must read a single source from start to finish.
        /// </summary>
        private class CsvStream
        {
            private TextReader stream;

            public CsvStream(StreamReader streamReader)
            {
                this.stream = streamReader;
            }

            /// <summary>
            /// Collects items until the reader signals the end of a line with null. It returns null
            /// only when a line yields no items, which happens at end of stream.
            /// </summary>
            public IEnumerable<String> GetNextRow()
            {
                List<String> cellValues = new List<string>();
                while (true)
                {
                    String item = this.GetNextItem();
                    if (item == null)
                    {
                        if (cellValues.Count == 0)
                        {
                            return null;
                        }
                        return cellValues;
                    }
                    cellValues.Add(item);
                }
            }

            /// <summary>
            /// Expects the file to end with a two-byte line break and skips it. It then reads
            /// single bytes backward from the last character of the final record, prepending each
            /// one, until the gathered text holds a line break or the start of the file is reached.
            /// The leading line break is cut off, and the rest is parsed through a string reader
            /// that replaces the stream; each byte is taken as one character.
            /// </summary>
            public IEnumerable<String> GetLastRow()
            {
                StreamReader sr = this.stream as StreamReader;
                sr.BaseStream.Position = sr.BaseStream.Length - 2;
                String record = string.Empty;
                while (sr.BaseStream.Position > 0 && record.Contains(Environment.NewLine) == false)
                {
                    sr.BaseStream.Position -= 1;
                    record = Char.ConvertFromUtf32(sr.BaseStream.ReadByte()) + record;
                    sr.BaseStream.Position -= 1;
                }

                StringReader stringReader = new StringReader(record.Substring(Environment.NewLine.Length));
                this.stream = stringReader;
                return this.GetNextRow();
            }

            /// <summary>
            /// Read-ahead state: the buffer holds up to 4096 characters, pos is the next character
            /// to hand out and length is how many are valid.
            /// </summary>
            char[] buffer = new char[4096];
            Boolean EOS = false;
            /// <summary>
            /// EOL makes the next GetNextItem call return null once, which marks the end of a row.
            /// </summary>
            Boolean EOL = false;
            int pos = 0;
            int length = 0;

            /// <summary>
            /// Returns one cell, an empty string for an empty cell, or null at end of line or end
            /// of stream. Outside quotes a comma ends the cell and a line break ends the row, with
            /// a carriage return followed by a line feed counted as one break. Leading spaces are
            /// skipped. Inside quotes two quotes give one literal quote, and a single quote closes
            /// the quoted part, after which a comma or a break ends the cell and other characters
            /// are still appended.
            /// </summary>
            private String GetNextItem()
            {
                if (this.EOL)
                {
                    this.EOL = false;
                    return null;
                }

                Boolean inQuote = false;
                Boolean atItemStart = true;
                Boolean checkEnd = false;
                StringBuilder sb = new StringBuilder();

                while (true)
                {
                    char c = this.GetNextChar(true);
                    if (this.EOS)
                    {
                        if (sb.Length > 0)
                            return sb.ToString();
                        return null;
                    }
                    if (checkEnd || !inQuote)
                    {
                        if (c == ',')
                        {
                            return sb.ToString();
                        }
                    }
                    if (atItemStart || checkEnd || !inQuote)
                    {
                        if (c == '\n' || c == '\r')
                        {
                            this.EOL = true;
                            if ((c == '\r') && (this.GetNextChar(false) == '\n'))
                                this.GetNextChar(true);
                            return sb.ToString();
                        }
                    }
                    if (atItemStart)
                    {
                        if (c == ' ')
                            continue;
                    }

                    if (atItemStart && (c == '"'))
                    {
                        inQuote = true;
                        atItemStart = false;
                    }
                    else if (atItemStart)
                    {
                        atItemStart = false;
                        sb.Append(c);
                    }
                    else if ((c == '"') && (inQuote != false))
                    {
                        if (this.GetNextChar(false) == '"')
                            sb.Append(this.GetNextChar(true));
                        else
                            checkEnd = true;
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
            }

            /// <summary>
            /// With eat false it peeks at the next character without consuming it. An exhausted
            /// source sets EOS, which stays set, and returns a null character.
            /// </summary>
            private char GetNextChar(Boolean eat)
            {
                if (this.pos >= this.length)
                {
                    this.length = this.stream.ReadBlock(this.buffer, 0, this.buffer.Length);
                    if (this.length == 0)
                    {
                        this.EOS = true;
                        return '\0';
                    }
                    this.pos = 0;
                }
                if (eat)
                {
                    return this.buffer[this.pos++];
                }
                return this.buffer[this.pos];
            }
        }

        /// <summary>
        /// Column names that SetHeaders places before the caller's headers.
        /// </summary>
        public static class BuiltinHeaders
        {
            public static String RowId = "RowId";
            public static String DateTimeStamp = "DateTimeStamp";
        }
    }
}
