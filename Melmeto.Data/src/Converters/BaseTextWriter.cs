using System;
using System.IO;
using System.Text;

namespace Melmeto.Data.Converters
{
	/// <summary>
	/// Base TextWriter class
	/// </summary>
    [Serializable()]
    public abstract class BaseTextWriter : TextWriter, IDisposable
    {
        /// <summary>
        /// Internal TextWriter
        /// </summary>
        private TextWriter m_baseWriter;

        public abstract void Write(IFormatWriter imprintWriter);

        public BaseTextWriter()
        {
            m_baseWriter = new StringWriter();
        }

        public BaseTextWriter(TextWriter baseWriter)
        {
            m_baseWriter = baseWriter;
        }

        [NonSerialized]
        private CharacterStyle m_currentStyle;
        [NonSerialized]
        private CharacterStyle m_constantStyle;
        [NonSerialized]
        private CharacterStyle m_fieldStyle;

        /// <summary>The character style in force where the writer is writing.</summary>
        public CharacterStyle CurrentStyle
        {
            get { return m_currentStyle ?? (m_currentStyle = new CharacterStyle()); }
        }

        /// <summary>The style of constant text, as a layout sets it.</summary>
        public CharacterStyle ConstantStyle
        {
            get { return m_constantStyle ?? (m_constantStyle = new CharacterStyle()); }
        }

        /// <summary>The style of fields, as a layout sets it.</summary>
        public CharacterStyle FieldStyle
        {
            get { return m_fieldStyle ?? (m_fieldStyle = new CharacterStyle()); }
        }

        /// <summary>
        /// Base text writer that supplies the base <see cref="TextWriter"/>
        /// functionality.
        /// </summary>
        public TextWriter BaseWriter
        {
            get { return m_baseWriter; }
            set { m_baseWriter = value; }
        }

        /// <summary>
        /// Gets this (the BaseTextWriter instance) as a <see cref="TextWriter"/>
        /// </summary>
        public TextWriter TextWriter
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the underlying text encoding
        /// </summary>
        /// <value></value>
        /// <returns>
        /// the <see cref="System.Text.Encoding"/> in which the output is written.
        /// </returns>
        public override Encoding Encoding
        {
            get { return BaseWriter.Encoding; }
        }

        private char m_lastChar = char.MinValue;

        public char LastChar
        {
            get { return m_lastChar; }
            set { m_lastChar = value; }
        }

        private bool _documentComplete = false;

        public virtual bool DocumentComplete
        {
            get { return _documentComplete; }
            set { _documentComplete = value; }
        }

        #region TextWriter Members

        public override void Flush()
        {
            BaseWriter.Flush();
        }

        public override void Write(char value)
        {
            LastChar = value;
            BaseWriter.Write(value);
        }

        public override void Write(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            if (value.Length > 0)
            {
                LastChar = value[value.Length - 1];
            }
            BaseWriter.Write(value);
        }

        #endregion TextWriter Members

        #region IDisposable Members

        public virtual void Dispose()
        {
            if (BaseWriter != null)
            {
                BaseWriter.Dispose();
            }
            base.Dispose();
        }

        #endregion IDisposable Members
    }
}
