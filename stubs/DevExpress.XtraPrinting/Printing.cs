// Stand-in for DevExpress XtraPrinting: a PrintingSystem holds a document of titled tables (a header row
// and data rows) that a report builds; PrintControl shows it as text, PrintDlg prints it through a WinForms
// PrintDocument, and the exports write CSV, Excel 2003 XML and a one-font PDF. Only the members the
// callers use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraPrinting.Drawing
{
    /// <summary>The namespace of the drawing settings (imported by the callers).</summary>
    internal static class DrawingNamespace
    {
    }
}

namespace DevExpress.XtraPrinting.Localization
{
    public enum PreviewStringId { ui_PreviewWindow_Generating, ui_PreviewWindow_Empty }

    /// <summary>Gives the preview's texts; Active is the one in use.</summary>
    public class PreviewLocalizer
    {
        private static PreviewLocalizer active = new PreviewLocalizer();

        public static PreviewLocalizer Active
        {
            get { return active; }
            set { active = value ?? new PreviewLocalizer(); }
        }

        public virtual string GetLocalizedString(PreviewStringId id)
        {
            // Every other id gives an empty string here, unlike DevExpress, whose localizer
            // returns a text for each id.
            return id == PreviewStringId.ui_PreviewWindow_Generating ? "Generating..." : string.Empty;
        }
    }
}

namespace DevExpress.XtraPrinting
{
    /// <summary>One titled table of a document.</summary>
    public class DocumentTable
    {
        private readonly List<string[]> rows = new List<string[]>();

        public DocumentTable(string title, params string[] header)
        {
            Title = title;
            Header = header;
        }

        public string Title { get; private set; }
        public string[] Header { get; private set; }
        public List<string[]> Rows { get { return rows; } }
    }

    public class PrintingSystem : Component
    {
        private readonly List<DocumentTable> tables = new List<DocumentTable>();

        public List<DocumentTable> Tables { get { return tables; } }

        /// <summary>The document as lines of text, the tables one after another.</summary>
        public IList<string> ToLines()
        {
            List<string> lines = new List<string>();
            foreach (DocumentTable table in tables)
            {
                lines.Add(table.Title);
                lines.Add(string.Join("\t", table.Header));
                foreach (string[] row in table.Rows)
                    lines.Add(string.Join("\t", row));
                lines.Add(string.Empty);
            }
            return lines;
        }

        public void ExportToCsv(string path)
        {
            using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
            {
                foreach (DocumentTable table in tables)
                {
                    writer.WriteLine(CsvLine(new[] { table.Title }));
                    writer.WriteLine(CsvLine(table.Header));
                    foreach (string[] row in table.Rows)
                        writer.WriteLine(CsvLine(row));
                }
            }
        }

        private static string CsvLine(string[] cells)
        {
            string[] quoted = new string[cells.Length];
            for (int i = 0; i < cells.Length; i++)
                quoted[i] = "\"" + (cells[i] ?? string.Empty).Replace("\"", "\"\"") + "\"";
            return string.Join(",", quoted);
        }

        /// <summary>Writes an Excel 2003 XML workbook with one worksheet per table.</summary>
        public void ExportToXls(string path)
        {
            // Unlike DevExpress, whose ExportToXls writes a binary Excel file, this writes Excel
            // 2003 XML text under whatever path is given.
            using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
            {
                writer.WriteLine("<?xml version=\"1.0\"?>");
                writer.WriteLine("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">");
                int number = 0;
                foreach (DocumentTable table in tables)
                {
                    writer.WriteLine("<Worksheet ss:Name=\"Sheet{0}\"><Table>", ++number);
                    XmlRow(writer, new[] { table.Title });
                    XmlRow(writer, table.Header);
                    foreach (string[] row in table.Rows)
                        XmlRow(writer, row);
                    writer.WriteLine("</Table></Worksheet>");
                }
                writer.WriteLine("</Workbook>");
            }
        }

        private static void XmlRow(TextWriter writer, string[] cells)
        {
            writer.Write("<Row>");
            foreach (string cell in cells)
                writer.Write("<Cell><Data ss:Type=\"String\">{0}</Data></Cell>", SecurityElement.Escape(cell ?? string.Empty));
            writer.WriteLine("</Row>");
        }

        /// <summary>Writes the document's lines as a PDF in Courier, 60 lines a page.</summary>
        public void ExportToPdf(string path)
        {
            // Unlike DevExpress, which exports the laid-out document, this writes plain Courier
            // text at 60 lines a page, and an empty document still gives one blank page.
            // Encoding.ASCII turns every non-ASCII character into '?', both in the text and in the
            // Length and offsets it computes.
            IList<string> lines = ToLines();
            List<string> pages = new List<string>();
            for (int start = 0; start < Math.Max(1, lines.Count); start += 60)
            {
                StringBuilder content = new StringBuilder("BT /F1 9 Tf 11 TL 40 800 Td\n");
                for (int i = start; i < lines.Count && i < start + 60; i++)
                    content.Append('(').Append(lines[i].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\t", "    ")).Append(") Tj T*\n");
                content.Append("ET");
                pages.Add(content.ToString());
            }

            List<string> objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            StringBuilder kids = new StringBuilder();
            for (int i = 0; i < pages.Count; i++)
                kids.AppendFormat("{0} 0 R ", 4 + i * 2);
            objects.Add(string.Format("<< /Type /Pages /Kids [{0}] /Count {1} >>", kids, pages.Count));
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>");
            for (int i = 0; i < pages.Count; i++)
            {
                objects.Add(string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {0} 0 R >>", 5 + i * 2));
                objects.Add(string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", Encoding.ASCII.GetByteCount(pages[i]), pages[i]));
            }

            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
                pdf.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            int xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1);
            foreach (int offset in offsets)
                pdf.AppendFormat("{0:D10} 00000 n \n", offset);
            pdf.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref);
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(pdf.ToString()));
        }

        /// <summary>Shows the print dialog and prints the document's lines.</summary>
        public void PrintDlg()
        {
            using (PrintDocument document = new PrintDocument())
            using (PrintDialog dialog = new PrintDialog { Document = document, UseEXDialog = true })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                // The same tab-separated text lines are printed in a monospaced font rather than
                // DevExpress's rendered pages. Tabs become four spaces, and lines too wide for the
                // margins are cut off at the edge, not wrapped.
                IList<string> lines = ToLines();
                int next = 0;
                using (Font font = new Font(FontFamily.GenericMonospace, 9F))
                {
                    document.PrintPage += delegate(object sender, PrintPageEventArgs e)
                    {
                        float y = e.MarginBounds.Top;
                        while (next < lines.Count && y + font.Height < e.MarginBounds.Bottom)
                        {
                            e.Graphics.DrawString(lines[next++].Replace("\t", "    "), font, Brushes.Black, e.MarginBounds.Left, y);
                            y += font.Height;
                        }
                        e.HasMorePages = next < lines.Count;
                    };
                    document.Print();
                }
            }
        }
    }

    /// <summary>Links a component to a printing system (page settings only).</summary>
    public class PrintableComponentLink : Component
    {
        private readonly ImageCollection imageCollection = new ImageCollection();

        public PrintableComponentLink()
        {
        }

        public PrintableComponentLink(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public bool EnablePageDialog { get; set; }
        public ImageCollection ImageCollection { get { return imageCollection; } }
        /// <summary>
        /// Landscape and EnablePageDialog are only stored. PrintDlg and the exports never read
        /// them, whereas in DevExpress Landscape sets the page orientation.
        /// </summary>
        public bool Landscape { get; set; }
        public PrintingSystem PrintingSystem { get; set; }
        public PrintingSystem PrintingSystemBase { get; set; }
    }
}

namespace DevExpress.XtraPrinting.Control
{
    using DevExpress.XtraPrinting.Localization;

    /// <summary>Shows the printing system's document as read-only text.</summary>
    public class PrintControl : UserControl
    {
        private readonly TextBox view = new TextBox
        {
            Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both,
            WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9F)
        };
        private PrintingSystem printingSystem;

        public PrintControl()
        {
            Controls.Add(view);
        }

        public bool IsMetric { get; set; }
        public Font TooltipFont { get; set; }

        public PrintingSystem PrintingSystem
        {
            get { return printingSystem; }
            set
            {
                printingSystem = value;
                // Unlike DevExpress's PrintControl, which previews pages, this fills a text box
                // once when the property is set. Tables added to the same printing system
                // afterwards are not shown until it is assigned again.
                view.Lines = value == null
                    ? new[] { PreviewLocalizer.Active.GetLocalizedString(PreviewStringId.ui_PreviewWindow_Generating) }
                    : new List<string>(value.ToLines()).ToArray();
            }
        }
    }
}
