/*
 * Pulls the content of an initialized IFilter into a dictionary that maps property names to lists
 * of values. CreateFromFilter calls Init, and only then wraps the filter. The first read of Chunks
 * runs FillChunks, which walks GetChunk until the end code and sends each chunk through AddChunk
 * to the text reader or the value reader. Both readers name the chunk with NameFromChunk and
 * append to the shared _chunks dictionary, so a repeated property collects several entries under
 * one key.
 */
#region Imported Namespaces

using Melmeto.Common;
using Melmeto.Common.Extensions;
using Microsoft.Win32.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

#endregion

namespace Melmeto.Common.Win32.Search
{
    public class IFilterWrapper
    {
        private IFilterWrapper()
        {

        }

        private IFilterWrapper(IFilter filter)
        {
            this.Filter = filter;
            
        }

        public IFilter Filter { get; private set; }

        /// <summary>
        /// Null until the first Chunks read. After that it is never reset, so it holds whatever
        /// FillChunks gathered, including a partial result if the filter threw midway.
        /// </summary>
        private Dictionary<string, List<object>> _chunks;

        public Dictionary<string, List<object>> Chunks
        {
            get
            {
                if (_chunks == null)
                {
                    FillChunks();
                }
                return _chunks;
            }
        }

        public static IFilterWrapper CreateFromFilter(IFilter filter)
        {
            IFILTER_FLAGS flags;
            // No flags and zero attributes are requested. Any return other than S_OK throws, with
            // the code formatted in hex.
            IFilterReturnCodes createResult = filter.Init(IFILTER_INIT.NONE, 0, IntPtr.Zero, out flags);
            if (createResult != IFilterReturnCodes.S_OK)
            {
                throw new Exception(string.Format("IFilterInit failed with 0x{0:X}", createResult));
            }
            return new IFilterWrapper(filter);
        }


        private void AddTextChunk(STAT_CHUNK chunk)
        {
            StringBuilder textChunk = new StringBuilder();

            IFilterReturnCodes result = IFilterReturnCodes.S_OK;
            // Text arrives in pieces of up to 4096 characters. The loop calls GetText again only
            // while it returns S_OK and stops on FILTER_S_LAST_TEXT or any other code; the text
            // from a final FILTER_S_LAST_TEXT call is still kept.
            while (result == IFilterReturnCodes.S_OK)
            {
                int cchBuffer = 1024*4;
                StringBuilder buffer = new StringBuilder(cchBuffer);
                result = Filter.GetText(ref cchBuffer, buffer);
                if (result == IFilterReturnCodes.S_OK || result == IFilterReturnCodes.FILTER_S_LAST_TEXT)
                {
                    if (cchBuffer > 0)
                    {
                        // cchBuffer comes back as the count written, and Math.Min bounds it by
                        // buffer.Length so ToString never reads past what the StringBuilder holds.
                        textChunk.Append(buffer.ToString(0, Math.Min(cchBuffer, buffer.Length)));
                    }
                }
            }
            var name = NameFromChunk(chunk);
            if (!Chunks.ContainsKey(name))
            {
                Chunks.Add(name, new List<object>());
            }
            // The StringBuilder itself is stored, not a string, so readers of Chunks get its text
            // through ToString.
            Chunks[name].Add(textChunk);
        }

        private void AddValueChunk(STAT_CHUNK chunk)
        {
            PropVariant pv = PropVariant.Empty;
            IntPtr val = IntPtr.Zero;
            try
            {
                // Value is read here, before the finally block frees the native memory and clears
                // pv.
                Filter.GetValue(ref val);
                pv = (PropVariant)Marshal.PtrToStructure(val, typeof(PropVariant));
                var name = NameFromChunk(chunk);
                if (!Chunks.ContainsKey(name))
                {
                    Chunks.Add(name, new List<object>());
                }
                Chunks[name].Add(pv.Value);
             }
            finally
            {
                if (val != IntPtr.Zero) Marshal.FreeCoTaskMem(val);
                pv.Clear();                
            }
        }
        private void AddChunk(STAT_CHUNK chunk)
        {
            // Flags are compared for equality, so any flag value other than exactly CHUNK_TEXT or
            // CHUNK_VALUE throws NotImplementedException out of FillChunks.
            if (chunk.flags == CHUNKSTATE.CHUNK_TEXT)
            {
                AddTextChunk(chunk);
            }
            else if (chunk.flags == CHUNKSTATE.CHUNK_VALUE)
            {
                AddValueChunk(chunk);
            }
            else
            {
                throw new NotImplementedException();
            }

        }

        private void FillChunks()
        {
            // _chunks is set before the loop so that the Chunks getter, which the add methods use,
            // sees a non-null dictionary and does not re-enter FillChunks.
            _chunks = new Dictionary<string, List<object>>();
            STAT_CHUNK chunk;
            var result = IFilterReturnCodes.S_OK;
            while (result == IFilterReturnCodes.S_OK)
            {
                result = Filter.GetChunk(out chunk);
                if (result == IFilterReturnCodes.FILTER_E_END_OF_CHUNKS)
                {
                    break;
                }
                // Embeddings and links whose content is unavailable are skipped.
                if (result == IFilterReturnCodes.FILTER_E_EMBEDDING_UNAVAILABLE || result == IFilterReturnCodes.FILTER_E_LINK_UNAVAILABLE)
                {
                    result = IFilterReturnCodes.S_OK;
                    continue;
                }
                // Any other result throws a COMException that carries the code.
                if (result != IFilterReturnCodes.S_OK)
                {
                    throw new COMException(string.Format("Error returned from filter {0:X8}", (int)result), (int)result);
                }
                AddChunk(chunk);
                chunk = new STAT_CHUNK();
            }
        }

        private string NameFromChunk(STAT_CHUNK chunk)
        {
            try
            {
                PROPERTYKEY propKey;
                propKey.fmtid = chunk.attribute.guidPropSet;
                propKey.pid = chunk.attribute.psProperty.propAndString.propid;
                string name;
                NativeMethods.PSGetNameFromPropertyKey(ref propKey, out name);
                if (string.IsNullOrEmpty(name))
                {
                    // When no name is found, the key falls back to the property set GUID and the
                    // property id, so id 5 gives "<guid>-5". Any exception yields "Unknown", so
                    // unrelated failing chunks share that key.
                    name = string.Format("{0}-{1}", propKey.fmtid, propKey.pid);
                }
                return name;
            }
            catch
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// o must not be null. Arrays print as {a,b,c}, with recursion into nested arrays. Arrays
        /// of any element type are enumerated as objects.
        /// </summary>
        public string ValueToString(object o)
        {
            if (o.GetType().IsArray)
            {
                // Each element is converted recursively, so new object[] { 1, new[] { 2, 3 } }
                // yields {1,{2,3}}.
                return string.Format("{{{0}}}", ((Array) o).Cast<object>().Select(value => ValueToString(value)).Join(","));
            }
            return o.ToString();
        }
    }
}
