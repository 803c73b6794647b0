/*
 * Holds one dialog message per DialogMessages value; the enum cast to int selects the list
 * position. The parameterless constructor fills the list with thirteen defaults in array order,
 * and the copy constructor takes its contents from a template. The list has a fixed size, and only
 * strings pass validation.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    using Melmeto.Compression.Zip.Sfx;
    using Melmeto.Compression.Utils.Collections;
    using System;
    
    public class DialogMessageList : NotifyListBase
    {
        internal DialogMessageList()
        {
            foreach (string str in DefaultDialogMessages)
            {
                base.InternalAdd(str);
            }
        }

        internal DialogMessageList(DialogMessageList template)
            : base(template)
        {
        }

        public bool Contains(string value)
        {
            return base.ListContains(value);
        }

        public Melmeto.Compression.Zip.Sfx.DialogMessages IndexOf(string value)
        {
            return (Melmeto.Compression.Zip.Sfx.DialogMessages)base.ListIndexOf(value);
        }

        public string this[Melmeto.Compression.Zip.Sfx.DialogMessages index]
        {
            get { return (string)base.ListGetItem((int)index); }
            set { base.ListSetItem((int)index, value); }
        }

        /// <summary>
        /// Blanks each message to an empty string instead of removing it, so the count and the
        /// enum-to-position mapping are kept.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < this.Count; i++)
                this[(Melmeto.Compression.Zip.Sfx.DialogMessages)i] = string.Empty;
        }

        public override bool IsFixedSize
        {
            get { return true; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Calls the base validation first, then throws ArgumentException for any value that is not
        /// a string.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is string))
                throw new ArgumentException("Only string types can be added to a DialogMessageList.", "value");
        }

        /// <summary>
        /// One default comes from DialogMessagesDefaultValues.License instead of being written
        /// inline. Markers such as &lt;ErrorNumber&gt; and &lt;DestinationFolder&gt; are stored as
        /// literal text, and nothing in this class replaces them.
        /// </summary>
        private static readonly string[] DefaultDialogMessages = new string[] { "All files were successfully unzipped.", "An error occurred while unzipping. One or more files were not successfully unzipped. The error code is <ErrorNumber>.", "Unable to create folder '<DestinationFolder>'.", "Welcome to the Xceed Zip Self-Extractor. This program will unzip some files onto your system.", DialogMessagesDefaultValues.License, "Select the folder where you want to unzip the files to.", "A password is required for file:", "This self-extracting zip file is part of a multidisk zip file. Please insert the last disk of the set.", "Please insert disk #<DiskNumber>.", "Are you sure you want to abort the unzipping process?", "Folder '<DestinationFolder>' does not exist. Do you want to create it?", "The file '<DestinationFile>' already exists. Do you want to overwrite it?", "Unzipping file:" };
    }
}
