/*
 * Holds one dialog string per DialogStrings value, using the enum's integer as the list position.
 * The parameterless constructor loads three defaults in array order, and the copy constructor
 * copies a template. The list has a fixed size and accepts only strings.
 */
namespace Melmeto.Compression.Zip.Sfx
{
    using Melmeto.Compression.Zip.Sfx;
    using Melmeto.Compression.Utils.Collections;
    using System.Security.Cryptography;
    using System;

    public class DialogStringList : NotifyListBase
    {
        internal DialogStringList()
        {
            foreach (string str in DefaultDialogStrings)
            {
                base.InternalAdd(str);
            }
        }

        internal DialogStringList(DialogStringList template)
            : base(template)
        {
        }

        public bool Contains(string value)
        {
            return base.ListContains(value);
        }

        public Melmeto.Compression.Zip.Sfx.DialogStrings IndexOf(string value)
        {
            return (Melmeto.Compression.Zip.Sfx.DialogStrings)base.ListIndexOf(value);
        }

        public string this[Melmeto.Compression.Zip.Sfx.DialogStrings index]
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
        /// Sets each entry to an empty string instead of removing it, so positions still line up
        /// with DialogStrings values.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < this.Count; i++)
            {
                this[(Melmeto.Compression.Zip.Sfx.DialogStrings)i] = string.Empty;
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
        /// Runs the base checks, then throws ArgumentException for any value that is not a string.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is string))
            {
                throw new ArgumentException("Only string types can be added to a DialogStringList.", "value");
            }
        }

        private static readonly string[] DefaultDialogStrings = new string[] { "Overall progress:", "The Xceed Zip Self-Extractor", "Current destination folder:" };
    }
}
