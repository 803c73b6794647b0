/*
 * Draws a Stream as lines, each holding an 8-digit hex offset, the bytes in hex and their
 * printable characters. OnSizeChanged measures trial lines to find how many bytes fit the width,
 * then sets the line height and scroll size. OnPaint seeks to the first visible line and draws
 * until it passes the clip area. Setting Stream reruns that layout and repaints, and the context
 * menu's Save As writes the whole stream to a file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Melmeto.Common.UI
{
    public class StreamHexEditor : ScrollableControl
    {
        Stream _stm;
        SolidBrush _theBrush;

        public Stream Stream
        {
            get { return _stm; }
            // Reruns the layout so the column count and scroll height match the new stream's
            // length.
            set { _stm = value; OnSizeChanged(new EventArgs()); this.Invalidate(); }
        }

        float _lineHeight;

        public StreamHexEditor()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
        }

        private Brush PaintBrush
        {
            get
            {
                // Created lazily from ForeColor on first use.
                if (_theBrush == null)
                {
                    _theBrush = new SolidBrush(this.ForeColor);
                }
                return _theBrush;
            }
        }

        /// <summary>
        /// Example: pos 16, bytes {0x41, 0x42} in a 4-byte array, num 2 gives "00000010 | 41 42
        /// | AB".
        /// </summary>
        private SizeF PaintALine(Graphics gr, long pos, byte[] bytes, int num, PointF topLeft, bool doOutput)
        {
            StringBuilder str = new StringBuilder();
            str.AppendFormat("{0:X8} | ", pos);

            int i = 0;
            for (; i < num; i++)
				str.AppendFormat("{0:X2} ", bytes[i]);

            // Pads the missing bytes of a short last line so its text column lines up with full
            // lines.
            for (; i < bytes.Length; i++)
                str.AppendFormat("   ");

            str.Append("| ");
            for (i = 0; i < num; i++)
            {
                if (bytes[i] < 32 || bytes[i] > 127)
                {
                    str.Append(".");
                }
                else
                {
                    str.Append((char)bytes[i]);
                }
            }

            if (doOutput)
            {
                gr.DrawString(str.ToString(), this.Font, PaintBrush, topLeft, StringFormat.GenericTypographic);
            }

            // Measured even when nothing is drawn; OnSizeChanged uses the width, OnPaint advances
            // by the height, and the 10000 width stops wrapping.
            return gr.MeasureString(str.ToString(), this.Font, 10000, StringFormat.GenericTypographic);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            using (SolidBrush backBrush = new SolidBrush(this.BackColor))
                pe.Graphics.FillRectangle(backBrush, pe.ClipRectangle);

            if (_stm != null)
            {
                // Painting always seeks from the start, so it moves the stream's Position.
                _stm.Position = 0;

                byte[] bytes = new byte[_numColumns];
                PointF startPoint = (PointF)(this.AutoScrollPosition);
                // AutoScrollPosition.Y is negative when scrolled. Scrolled 100 px with clip top 0
                // and line height 15 gives 100/15 = 6, minus 1 = 5 lines skipped, so Y starts at
                // -25 and the partly visible line is drawn.
                int skipLines = (int)((pe.ClipRectangle.Top - startPoint.Y) / _lineHeight) - 1;
                if (skipLines > 0)
                {
                    _stm.Position = skipLines * _numColumns;
                    startPoint.Y += skipLines * _lineHeight;
                }

                while(_stm.Position < _stm.Length)
                {
                    long pos = _stm.Position;
                    int num = _stm.Read(bytes, 0, _numColumns);
                    startPoint.Y += PaintALine(pe.Graphics, pos, bytes, num, startPoint, true).Height;

                    // A zero-byte read before Length is reached ends the loop with a message.
                    if (num == 0 && _stm.Position < _stm.Length)
                    {
                        pe.Graphics.DrawString(string.Format("*** Error: Stream truncated ***"), this.Font, PaintBrush, startPoint, StringFormat.GenericTypographic);
                        break;
                    }

                    if (startPoint.Y > pe.ClipRectangle.Bottom)
                        break;
                }

            }
            else
            {
                pe.Graphics.DrawString(this.Text, this.Font, new SolidBrush(this.ForeColor), 0, 0);
            }
        }

        private int _numColumns = 8;

		protected override void OnSizeChanged(EventArgs e)
		{
			using (Graphics gr = Graphics.FromHwnd(Handle))
			{
				// Grows from 2 columns until a full line reaches the width, then steps back one;
				// if 17 first reaches it, 16 are used, and the minimum stays 2.
				_numColumns = 2;
				int widthReqd = this.Width - SystemInformation.VerticalScrollBarWidth;
				SizeF size;
				
				do
				{
					byte[] bytes = new byte[_numColumns];
					size = PaintALine(gr, 0, bytes, _numColumns, new PointF(0, 0), false);

					if (size.Width < widthReqd)
						_numColumns++;
				}
				while (size.Width < widthReqd);
				if (_numColumns > 2)
					_numColumns--;

				int lines = 1;
				if (_stm != null)
					lines = (int)(_stm.Length / _numColumns);

				AutoScrollMinSize = new Size(widthReqd, (int)(size.Height * (lines + 1)));
				_lineHeight = size.Height;
			}

			base.OnSizeChanged(e);
		}

        private void saveAsItem_Click(object sender, EventArgs e)
        {
            if (Stream == null)
                return;

            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // Buffers the whole stream in memory, reading from position 0 until it is full.
                    byte[] data = new byte[Stream.Length];
                    Stream.Position = 0;
                    int read = 0, n;
                    while (read < data.Length && (n = Stream.Read(data, read, data.Length - read)) > 0)
                        read += n;
                    File.WriteAllBytes(sfd.FileName, data);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem saveAsItem;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.saveAsItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveAsItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(126, 26);
            // 
            // saveAsItem
            // 
            this.saveAsItem.Name = "saveAsItem";
            this.saveAsItem.Size = new System.Drawing.Size(125, 22);
            this.saveAsItem.Text = "Save As...";
            this.saveAsItem.Click += new System.EventHandler(this.saveAsItem_Click);
            // 
            // StreamHexEditor
            // 
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
