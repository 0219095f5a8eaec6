/*
 * Stand-in for the DevExpress packages, which no registry here serves. It is not a report
 * renderer: a layout (.repx) here is a plain XML file that lists the report's parameters and the
 * data fields it prints, and a subreport with its own fields:
 *   <Report Name="..."><Parameter Name="..."/><Field Name="..."/>
 *     <Subreport Name="subreport1"><Field Name="..."/></Subreport></Report>
 * A document is the report's name, each parameter with its value and the rows of its data
 * source and of its subreport's, as plain text; the preview shows it in a window and the PDF
 * export writes it to a plain PDF file.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}

namespace DevExpress.XtraPrinting
{
    public class PdfExportOptions
    {
    }

    public class ExportOptions
    {
        public PdfExportOptions Pdf { get; } = new PdfExportOptions();
    }
}

namespace DevExpress.XtraReports.UI
{
    public class XRControl
    {
        public string Name { get; set; }
        public List<string> Fields { get; } = new List<string>();
    }

    public class XRLabel : XRControl { }
    public class DetailBand : XRControl { }
    public class TopMarginBand : XRControl { }
    public class BottomMarginBand : XRControl { }

    public class XRSubreport : XRControl
    {
        public XtraReport ReportSource { get; set; }
    }

    /// <summary>The pages a document edit adds to the report it belongs to.</summary>
    public class ReportDocument
    {
        private readonly XtraReport _report;

        internal ReportDocument(XtraReport report) => _report = report;

        public void AddPages(IEnumerable<string> pages) => _report.Pages.AddRange(pages.ToList());
    }

    public class XtraReport
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public object DataSource { get; set; }
        public bool RequestParameters { get; set; } = true;
        public List<Parameter> Parameters { get; } = new List<Parameter>();
        public List<string> Fields { get; } = new List<string>();
        public List<XRControl> Controls { get; } = new List<XRControl>();
        public ExportOptions ExportOptions { get; } = new ExportOptions();
        public List<string> Pages { get; } = new List<string>();
        /// <summary>The layout's own name, shown when the caller gives the report none.</summary>
        public string LayoutName { get; private set; }

        /// <summary>Reads the layout's parameters, fields and subreports; a missing file throws.</summary>
        public void LoadLayout(string path)
        {
            XElement root = XDocument.Load(path.Replace('\\', Path.DirectorySeparatorChar)).Root;
            LayoutName = (string)root.Attribute("Name");
            foreach (XElement parametro in root.Elements("Parameter"))
                Parameters.Add(new Parameter { Name = (string)parametro.Attribute("Name") });
            Fields.AddRange(root.Elements("Field").Select(e => (string)e.Attribute("Name")));
            foreach (XElement sub in root.Elements("Subreport"))
            {
                var subreport = new XRSubreport { Name = (string)sub.Attribute("Name") };
                subreport.Fields.AddRange(sub.Elements("Field").Select(e => (string)e.Attribute("Name")));
                Controls.Add(subreport);
            }
        }

        public XRControl FindControl(string name, bool ignoreCase) =>
            Controls.FirstOrDefault(c => string.Equals(c.Name, name,
                ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));

        public void CreateDocument()
        {
            Pages.Clear();
            Pages.Add(Render());
        }

        public void ModifyDocument(Action<ReportDocument> edit) => edit(new ReportDocument(this));

        public string Render()
        {
            var texto = new StringBuilder();
            texto.AppendLine(DisplayName ?? Name ?? LayoutName);
            // A parameter the caller passes again after the layout declared it shows once, with the caller's value.
            foreach (Parameter parametro in Parameters.GroupBy(p => p.Name).Select(g => g.Last()))
                texto.AppendLine($"{parametro.Name}: {parametro.Value}");
            AppendRows(texto, DataSource, Fields);
            foreach (XRSubreport sub in Controls.OfType<XRSubreport>().Where(s => s.ReportSource != null))
            {
                texto.AppendLine(sub.Name);
                AppendRows(texto, sub.ReportSource.DataSource, sub.Fields);
            }
            return texto.ToString();
        }

        private static void AppendRows(StringBuilder texto, object dataSource, List<string> fields)
        {
            if (dataSource is not IEnumerable filas || dataSource is string)
                return;
            foreach (object fila in filas)
                texto.AppendLine(string.Join(" | ", fields.Select(f => $"{f}: {ValueOf(fila, f)}")));
        }

        private static object ValueOf(object item, string path)
        {
            foreach (string nombre in path.Split('.'))
                item = item?.GetType().GetProperty(nombre)?.GetValue(item);
            return item;
        }

        public void ExportToPdf(string path, PdfExportOptions options)
        {
            if (Pages.Count == 0)
                CreateDocument();
            File.WriteAllBytes(path.Trim(), PlainPdf.Write(string.Concat(Pages)));
        }
    }

    /// <summary>Writes lines of text as a plain PDF, 60 lines a page.</summary>
    internal static class PlainPdf
    {
        public static byte[] Write(string text)
        {
            Encoding latin1 = Encoding.Latin1;
            var pages = text.Replace("\r", "").Split('\n').Chunk(60).ToList();
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Kids [{string.Join(" ", pages.Select((_, i) => $"{4 + 2 * i} 0 R"))}] /Count {pages.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            foreach (string[] lines in pages)
            {
                string stream = "BT /F1 9 Tf 12 TL 40 800 Td " + string.Concat(lines.Select(l =>
                    "(" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T* ")) + "ET";
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
                objects.Add($"<< /Length {latin1.GetByteCount(stream)} >>\nstream\n{stream}\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:0000000000} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return latin1.GetBytes(pdf.ToString());
        }
    }
}

namespace DevExpress.XtraReports
{
    /// <summary>Hands a designer-made report its named parts; here they are plain new objects.</summary>
    public class ReportInitializer
    {
        public ReportInitializer(XtraReport report, string layoutResource)
        {
        }

        public T GetControl<T>(string name) where T : XRControl, new() => new T { Name = name };

        public Parameter GetParameter(string name) => new Parameter { Name = name };

        public T GetDataSource<T>(string name) where T : new() => new T();
    }
}

namespace DevExpress.DataAccess.Sql
{
    public class SqlDataSource
    {
    }
}

namespace DevExpress.Xpf.Printing
{
    public static class PrintHelper
    {
        /// <summary>Shows the report's plain document in a window owned by the given one.</summary>
        public static void ShowRibbonPrintPreview(Window owner, XtraReport report)
        {
            if (report.Pages.Count == 0)
                report.CreateDocument();
            new Window
            {
                Owner = owner,
                Title = report.DisplayName ?? report.Name ?? report.LayoutName,
                Width = 800,
                Height = 600,
                Content = new TextBox
                {
                    Text = string.Concat(report.Pages),
                    IsReadOnly = true,
                    FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
                }
            }.Show();
        }
    }
}

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
    }
}

namespace DevExpress.Xpf.Editors.Helpers
{
    public static class StringExtensions
    {
        /// <summary>The text as a decimal in the current culture, or 0 when it is not one.</summary>
        public static decimal TryConvertToDecimal(this string text) =>
            decimal.TryParse(text, out decimal valor) ? valor : 0m;
    }
}
