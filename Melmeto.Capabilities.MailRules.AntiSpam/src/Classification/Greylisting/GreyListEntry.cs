/*
 * Greylist record holding a triplet hash and a timestamp, with a one-line text form for the
 * database file. Persist writes the hash and the tick count separated by a comma, and TryParse
 * reads such a line back. ToString gives a separate readable form that TryParse does not accept.
 */
using System;
using System.IO;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting
{
    public class GreyListEntry : ListDatabaseEntry
    {
        public GreyListEntry()
        { 
        }

        public GreyListEntry(UInt64 hash)
            : base(hash)
        {
        }

        public override bool TryParse(string currentLine)
        {
            // A line like "42,1000" splits into hash 42 and 1000 ticks; Trim tolerates spaces
            // around either field.
            String[] splitData = currentLine.Split(new char[] { ',' });

            if(splitData.Length == 2)
            {
                UInt64 tempHash;
                if(!(UInt64.TryParse(splitData[0].Trim(),out tempHash)))
                    return false;

                Int64 tempTimeStamp;
                DateTime tempTime;
                if(Int64.TryParse(splitData[1].Trim(),out tempTimeStamp))
                {
                    tempTime = new DateTime(tempTimeStamp);
                }
                else return false;

                // The fields are set only after both parts parse, so a failed parse leaves the
                // entry untouched.
                Hash = tempHash;
                TimeStamp = tempTime;
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(64);
            sb.Append(Hash);
            sb.Append(", ");
            sb.Append(TimeStamp.ToString());
            sb.Append(";");
            return sb.ToString();
        }

        /// <summary>
        /// Virtual function. Child class must write a single
        /// database entry to outputStream for persistance.
        /// </summary>
        /// <param name="outputStream"> StreamWriter for writing child entry</param>
        public override void Persist(StreamWriter outputStream)
        {
            // Ticks keep the full timestamp precision, and this format matches what TryParse
            // expects.
            outputStream.WriteLine(string.Format("{0},{1}", Hash, TimeStamp.Ticks));
        }
    }
}
