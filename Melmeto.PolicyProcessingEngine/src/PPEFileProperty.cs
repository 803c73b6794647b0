using System;
using System.IO;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine
{
    public class PPEFileProperty : PPEProperty
    {
        public EventHandler<EventArgs> EditFileFlushed;
        #region Members

        private string _fileName = string.Empty;

        private string _editFileName = string.Empty;

        #endregion

        /// <summary>
        /// Type is PPEFileProperty itself, not string or PPEObject, so IsPPEObject is false and the
        /// base forwarding methods do nothing for this class.
        /// </summary>
        public PPEFileProperty(string name, Validator validator, Validator strongValidator)
            : base(name, typeof(PPEFileProperty), null, validator, strongValidator)
        {
        }
        internal override void CopyTo(PPEProperty newProperty, bool reverting, bool revertObject)
        {
            base.CopyTo(newProperty, reverting, revertObject);
            // After a revert, the target's working copy is discarded, so its next edit starts
            // again from the restored file.
            if (reverting)
                (newProperty as PPEFileProperty).Flush();
        }

        protected override object CloneValue()
        {
            throw new NotImplementedException("Not implemented as there is no understood usage. If you see this then that's an incorrect assumption");
        }

        internal override void CopyPropsTo(PPEProperty newProperty)
        {
            var fileProp = (PPEFileProperty)newProperty;
            fileProp.Value = Value;
            // Reading EditFileName creates a temp working copy on both sides if they have none
            // yet, and the target's copy is overwritten.
            File.Copy(EditFileName, fileProp.EditFileName, true);
        }

        #region Properties
        private string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // A change that only differs in letter case is ignored.
                if (string.Compare(FileName, value, StringComparison.CurrentCultureIgnoreCase) != 0)
                {
                    // Before leaving a file name, the working copy is taken from the current file.
                    // This only happens the first time, so later renames keep the first snapshot.
                    if (!string.IsNullOrEmpty(FileName))
                        CreateEditFile();

                    // Uses the shared changing check so handlers can veto, but this path skips the
                    // LocalDirectoryEntry handling in the base setter.
                    if (OnPPEPropertyChanging(FileName, value))
                    {
                        _fileName = value;

                        Modified = true;

                        OnPPEPropertyChanged(value);
                    }
                }
            }
        }

        private void CreateEditFile()
        {
            // A temp copy is made at most once, until Flush clears it. If the source file is
            // missing, the temp file stays empty.
            if (string.IsNullOrEmpty(_editFileName))
            {
                //This is the first time. We need to create a working file for our cancellations and accepts. This should be cleaned up by this sytem.
                _editFileName = Path.GetTempFileName();
                if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
                    File.Copy(FileName, _editFileName, true);
            }
        }

        public string EditFileName
        {
            get
            {
                CreateEditFile();
                return _editFileName;
            }
        }

        public override object Value
        {
            get
            {
                // return the real file name
                return FileName;
            }
            set
            {
                FileName = (string)value;
            }
        }
        protected void OnEditFileFlushed()
        {
            if (EditFileFlushed != null)
                EditFileFlushed(this, new EventArgs());
        }

        #endregion

        private void Flush()
        {
            if (!string.IsNullOrEmpty(_editFileName))
            {    
                try
                {
                    // Deletion failures are ignored so a file still held open elsewhere does not
                    // stop the flush; the name is forgotten either way.
                    File.Delete(_editFileName);
                }
                //Just in case it is being processed
                catch (Exception){}
                _editFileName = string.Empty;
                OnEditFileFlushed();
            }
        }
        
        public override void Release()
        {
            Flush();
        }

        public override void Save()
        {
            //The new file name has to become the current one.
            if (!string.IsNullOrEmpty(_editFileName))
            {
                // Copies the working copy over the current file, then deletes the temp file.
                // The copy is skipped when FileName is empty, because File.Copy throws on an empty path.
                if (!string.IsNullOrEmpty(FileName))
                    File.Copy(EditFileName, FileName, true);
                Flush();
            }
            base.Save();
        }
    }
}
