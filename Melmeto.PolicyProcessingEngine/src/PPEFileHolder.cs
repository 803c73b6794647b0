/*
 * Holds a name and a file path, and moves the file's bytes to and from a caller's stream for
 * configuration export and import. Assigning a path that differs, ignoring case, raises
 * FileNameChanged. PPEProperty uses that event to mark itself modified.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.Common.Extensions;

namespace Melmeto.PolicyProcessingEngine
{
    public class PPEFileHolder : ICloneable, IConfigurationExportEx
    {
        #region Members

        /// <summary>
        /// Kept out of XML serialization; PPEProperty attaches its handler here when its value is a
        /// file holder.
        /// </summary>
        [XmlIgnore]
        public EventHandler<EventArgs> FileNameChanged;

        private string _fileName;

        #endregion

        #region Construction

        public PPEFileHolder()
        {
        }

        public PPEFileHolder(string name)
            : this(name, string.Empty)
        {
        }

        public PPEFileHolder(string name, string fileName)
        {
            // No handler can be attached yet, so the change event raised here reaches no one.
            FileName = fileName;
            Name = name;
        }

        #endregion

        #region Methods

        protected void OnFileNameChanged()
        {
            if (FileNameChanged != null)
                FileNameChanged(this, new EventArgs());
        }

        #endregion

        #region Properties

        public virtual string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // The comparison ignores case, so "A.TXT" replacing "a.txt" stores the new casing
                // without raising the event.
                bool changed = !(string.Compare(_fileName, value, true) == 0);
                _fileName = value;
                if (changed)
                    OnFileNameChanged();
            }
        }

        public string Name { get; set;}
        #endregion

        #region Overridden methods
        public virtual object Clone()
        {
            // The copy has no FileNameChanged subscribers.
            return new PPEFileHolder(Name, FileName);
        }
        #endregion

        public string Label
        {
            get { return Name; }
        }

        public void ExportData(System.IO.Stream stream)
        {
            // With an empty path or a missing file, nothing is written and the stream is left
            // unchanged.
            if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
            {
                using (FileStream Source = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    StreamExtensions.CopyTo(Source, stream);
                }
            }
        }

        public void ImportData(System.IO.Stream stream)
        {
            if (!string.IsNullOrEmpty(FileName))
            {
                // FileMode.Create truncates an existing file; an empty path makes the import do
                // nothing.
                using (FileStream destination = new FileStream(FileName, FileMode.Create, FileAccess.Write))
                {
                    StreamExtensions.CopyTo(stream, destination);
                }
            }
        }

        public virtual bool Required
        {
            // True only while the path names an existing file, the same test ExportData uses.
            get { return !string.IsNullOrEmpty(FileName) && File.Exists(FileName); }
        }

        public virtual bool Universal
        {
            get { return false; }
        }

        public override string ToString()
        {
            // Null for a holder built with the parameterless constructor.
            return FileName;
        }
    }
}
