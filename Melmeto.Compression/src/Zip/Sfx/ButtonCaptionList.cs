/*
 * Holds one caption string per Buttons value; casting the enum to int gives the list position read
 * or written by the indexer. The parameterless constructor fills the list with the thirteen
 * defaults in array order, and the copy constructor takes its contents from a template list.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    using Melmeto.Compression.Zip.Sfx;
    using Melmeto.Compression.Utils.Collections;
    using System.Security.Cryptography;
    using System;

    public class ButtonCaptionList : NotifyListBase
    {
        internal ButtonCaptionList()
        {
            foreach (string str in DefaultButtonCaptions)
            {
                base.InternalAdd(str);
            }
        }

        internal ButtonCaptionList(ButtonCaptionList template)
            : base(template)
        {
        }

        public bool Contains(string value)
        {
            return base.ListContains(value);
        }

        public Melmeto.Compression.Zip.Sfx.Buttons IndexOf(string value)
        {
            return (Melmeto.Compression.Zip.Sfx.Buttons)base.ListIndexOf(value);
        }

        public string this[Melmeto.Compression.Zip.Sfx.Buttons index]
        {
            get
            {
                return (string)base.ListGetItem((int)index);
            }
            set
            {
                base.ListSetItem((int)index, value);
            }
        }

        /// <summary>
        /// Blanks every caption to an empty string instead of removing entries, so Count and each
        /// enum value's position stay intact.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < this.Count; i++)
            {
                this[(Melmeto.Compression.Zip.Sfx.Buttons)i] = string.Empty;
            }
        }

        public override bool IsFixedSize
        {
            get
            {
                return true;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the base checks first, then rejects anything that is not a string.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is string))
            {
                throw new ArgumentException("Only string types can be added to a ButtonCaptionList.", "value");
            }
        }

        /// <summary>
        /// The ampersand in each caption marks its access-key letter.
        /// </summary>
        private static readonly string[] DefaultButtonCaptions = new string[] { "&Ok", "&Cancel", "&Abort", "&Skip", "Al&ways skip", "&Yes", "&No", "A&ll", "N&one", "&Continue", "&Exit", "&Agree", "&Refuse" };
    }
}
