// Stand-in for TX Text Control's text fields: a field is a run of the document text (Start is 1-based)
// that the control keeps track of and moves as text before it changes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace TXTextControl
{
    public class TextField
    {
        private string text = string.Empty;

        public TextField() { }
        public TextField(string text) { this.text = text ?? string.Empty; }

        internal TextControl Owner { get; set; }

        /// <summary>1-based position of the field's first character.</summary>
        public int Start { get; internal set; }

        public int Length { get { return text.Length; } }
        public int ID { get; set; }
        public string Name { get; set; }
        public bool Editable { get; set; } = true;
        public bool Deleteable { get; set; } = true;
        public bool DoubledInputPosition { get; set; }
        public bool ShowActivated { get; set; }

        /// <summary>The field's text; changing it rewrites the field's run in the document.</summary>
        public string Text
        {
            get { return text; }
            set
            {
                string newText = value ?? string.Empty;
                if (Owner != null)
                    Owner.ReplaceFieldText(this, newText);
                else
                    text = newText;
            }
        }

        internal void SetTextOnly(string value) { text = value ?? string.Empty; }
    }

    public class ApplicationField : TextField
    {
        public ApplicationField(ApplicationFieldFormat format, string typeName, string text, string[] parameters)
            : base(text)
        {
            Format = format;
            TypeName = typeName;
            Parameters = parameters ?? new string[0];
        }

        public ApplicationFieldFormat Format { get; private set; }
        public string TypeName { get; private set; }
        public string[] Parameters { get; set; }
    }

    /// <summary>The application fields of a document, in text order.</summary>
    public class ApplicationFieldCollection : IEnumerable
    {
        private readonly TextControl owner;
        internal readonly List<ApplicationField> Items = new List<ApplicationField>();

        internal ApplicationFieldCollection(TextControl owner) { this.owner = owner; }

        public int Count { get { return Items.Count; } }

        /// <summary>Inserts the field's text at the caret (replacing the selection) and tracks it.</summary>
        public bool Add(ApplicationField field)
        {
            owner.InsertField(field);
            return true;
        }

        /// <summary>Removes the field and its text.</summary>
        public bool Remove(ApplicationField field)
        {
            return Remove(field, false);
        }

        /// <summary>Removes the field; with keepText its text stays in the document as plain text.</summary>
        public bool Remove(ApplicationField field, bool keepText)
        {
            return owner.RemoveField(field, keepText);
        }

        public void Clear(bool keepText)
        {
            foreach (ApplicationField field in Items.ToArray())
                owner.RemoveField(field, keepText);
        }

        public IEnumerator GetEnumerator()
        {
            return Items.ToArray().GetEnumerator();
        }
    }
}
