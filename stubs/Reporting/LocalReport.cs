// Stand-in for Microsoft.Reporting.WinForms.LocalReport (ReportViewer), a package not served here:
// only the members the program calls. Render("PDF") reads the report definition (.rdlc) for its
// title (Description), page size, parameters (with their Prompt) and data sets (with their
// Fields), and writes with PDFsharp a plain PDF: the title, the parameters, one table per data
// set and the external images that parameters name.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Microsoft.Reporting.WinForms
{
    public class LocalReport : IDisposable
    {
        private const string FontName = "Arial";
        private readonly List<ReportParameter> _parameters = new List<ReportParameter>();

        public LocalReport()
        {
            DataSources = new Collection<ReportDataSource>();
        }

        /// <summary>Path of the report definition file (.rdlc).</summary>
        public string ReportPath { get; set; }

        /// <summary>Whether parameters naming image files (file URIs) are drawn as images.</summary>
        public bool EnableExternalImages { get; set; }

        public Collection<ReportDataSource> DataSources { get; private set; }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                _parameters.RemoveAll(p => p.Name == parameter.Name);
                _parameters.Add(parameter);
            }
        }

        /// <summary>
        /// Renders the report; only "PDF" is written. deviceInfo may give PageWidth, PageHeight and
        /// Margin* (e.g. "11in"); what it leaves out comes from the definition's Page (*Margin).
        /// </summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            // The public LocalReport also renders formats such as Excel, Word and Image; this stub
            // writes only PDF and throws NotSupportedException for any other format.
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException($"Render format '{format}' is not supported.");
            }

            // The stub reads from the definition only the description, page settings, parameters
            // and data set fields, and it ignores the body layout. The public LocalReport lays out
            // the report body as designed.
            var report = XDocument.Load(ReportPath).Root;
            var device = string.IsNullOrWhiteSpace(deviceInfo) ? new XElement("DeviceInfo") : XElement.Parse(deviceInfo);
            var page = Child(report, "Page") ?? new XElement("Page");
            Func<string, string, double, double> size = (deviceName, pageName, inches) => ToPoints(Value(device, deviceName) ?? Value(page, pageName)) ?? inches * 72;

            var writer = new PdfReportWriter(size("PageWidth", "PageWidth", 8.5), size("PageHeight", "PageHeight", 11),
                size("MarginLeft", "LeftMargin", 0.5), size("MarginTop", "TopMargin", 0.5),
                size("MarginRight", "RightMargin", 0.5), size("MarginBottom", "BottomMargin", 0.5));
            writer.Title(Value(report, "Description") ?? Path.GetFileNameWithoutExtension(ReportPath));

            var declared = Elements(report, "ReportParameter").ToList();
            foreach (var parameter in _parameters)
            {
                if (!declared.Any(p => (string)p.Attribute("Name") == parameter.Name))
                {
                    throw new InvalidOperationException($"The report parameter '{parameter.Name}' is not defined in {ReportPath}.");
                }
            }

            var images = new List<string>();
            foreach (var declaration in declared)
            {
                var parameter = _parameters.FirstOrDefault(p => p.Name == (string)declaration.Attribute("Name"));
                if (parameter == null || parameter.Value == null)
                {
                    continue;
                }
                Uri uri;
                // In the public LocalReport, EnableExternalImages lets images that the definition
                // links by an external source be loaded. In this stub it instead makes a parameter
                // whose value is an existing file URI be drawn as an image after the tables.
                if (EnableExternalImages && Uri.TryCreate(parameter.Value, UriKind.Absolute, out uri) && uri.IsFile && File.Exists(uri.LocalPath))
                {
                    images.Add(uri.LocalPath);
                }
                else
                {
                    writer.Line((Value(declaration, "Prompt") ?? parameter.Name) + ": " + parameter.Value);
                }
            }

            foreach (var dataSet in Elements(report, "DataSet"))
            {
                var name = (string)dataSet.Attribute("Name");
                var source = DataSources.FirstOrDefault(d => d.Name == name);
                if (source == null)
                {
                    throw new InvalidOperationException($"A data source instance has not been supplied for the data source '{name}'.");
                }
                var fields = Elements(dataSet, "Field").ToList();
                writer.Table(fields.Select(f => (string)f.Attribute("Name")).ToArray(),
                    source.Value.Rows.Cast<DataRow>().Select(row => fields.Select(f => row[Value(f, "DataField")].ToString()).ToArray()));
            }

            foreach (var image in images)
            {
                writer.Image(image);
            }

            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            // The warnings are always empty in this stub, while the public LocalReport returns the
            // warnings that processing raised.
            warnings = new Warning[0];
            return writer.Save();
        }

        /// <summary>
        /// This stub has an empty body here, while the public LocalReport releases its processing
        /// resources on Dispose.
        /// </summary>
        public void Dispose()
        {
        }

        #region Definition reading
        private static IEnumerable<XElement> Elements(XElement element, string name)
        {
            return element.Descendants().Where(e => e.Name.LocalName == name);
        }

        private static XElement Child(XElement element, string name)
        {
            return element.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        private static string Value(XElement element, string name)
        {
            var child = Child(element, name);
            return child == null ? null : child.Value.Trim();
        }

        /// <summary>"11in", "2.5cm", "20mm" or "72pt" in points; null when absent.</summary>
        private static double? ToPoints(string size)
        {
            if (string.IsNullOrEmpty(size))
            {
                return null;
            }
            var units = new Dictionary<string, double> { { "in", 72 }, { "cm", 72 / 2.54 }, { "mm", 72 / 25.4 }, { "pt", 1 } };
            var unit = units.FirstOrDefault(u => size.EndsWith(u.Key, StringComparison.OrdinalIgnoreCase));
            var number = unit.Key == null ? size : size.Substring(0, size.Length - unit.Key.Length);
            return double.Parse(number, CultureInfo.InvariantCulture) * (unit.Key == null ? 72 : unit.Value);
        }
        #endregion

        /// <summary>
        /// Lays text lines, tables and images down the pages of a PDFsharp document.
        /// </summary>
        private class PdfReportWriter
        {
            private readonly PdfDocument _document = new PdfDocument();
            private readonly double _width, _height, _left, _top, _right, _bottom;
            private readonly XFont _font, _bold, _titleFont;
            private XGraphics _graphics;
            private double _y;

            public PdfReportWriter(double width, double height, double left, double top, double right, double bottom)
            {
                if (GlobalFontSettings.FontResolver == null)
                {
                    GlobalFontSettings.FontResolver = new FileFontResolver();
                }
                _width = width;
                _height = height;
                _left = left;
                _top = top;
                _right = right;
                _bottom = bottom;
                _font = new XFont(FontName, 9);
                _bold = new XFont(FontName, 9, XFontStyleEx.Bold);
                _titleFont = new XFont(FontName, 14, XFontStyleEx.Bold);
                NewPage();
            }

            private double ContentWidth => _width - _left - _right;

            private double Room => _height - _bottom - _y;

            private void NewPage()
            {
                var page = _document.AddPage();
                page.Width = XUnit.FromPoint(_width);
                page.Height = XUnit.FromPoint(_height);
                _graphics = XGraphics.FromPdfPage(page);
                _y = _top;
            }

            public void Title(string text)
            {
                _graphics.DrawString(text, _titleFont, XBrushes.Black, _left, _y, XStringFormats.TopLeft);
                _y += _titleFont.GetHeight() * 1.5;
            }

            public void Line(string text)
            {
                Row(new[] { text }, _font);
            }

            /// <summary>A header row, then one row a record; a row too tall for the page goes on the next.</summary>
            public void Table(string[] headers, IEnumerable<string[]> rows)
            {
                _y += _font.GetHeight();
                Row(headers, _bold);
                _graphics.DrawLine(XPens.Gray, _left, _y, _width - _right, _y);
                foreach (var row in rows)
                {
                    Row(row, _font);
                }
            }

            private void Row(string[] cells, XFont font)
            {
                var cellWidth = ContentWidth / cells.Length;
                var lines = cells.Select(c => Wrap(c ?? "", font, cellWidth - 4)).ToList();
                var rowHeight = lines.Max(l => l.Count) * font.GetHeight() + 2;
                if (rowHeight > Room && _y > _top)
                {
                    NewPage();
                }
                for (int i = 0; i < cells.Length; i++)
                {
                    for (int j = 0; j < lines[i].Count; j++)
                    {
                        _graphics.DrawString(lines[i][j], font, XBrushes.Black, _left + i * cellWidth, _y + j * font.GetHeight(), XStringFormats.TopLeft);
                    }
                }
                _y += rowHeight;
            }

            private List<string> Wrap(string text, XFont font, double width)
            {
                var lines = new List<string>();
                foreach (var paragraph in text.Replace("\r", "").Split('\n'))
                {
                    var line = "";
                    foreach (var word in paragraph.Split(' '))
                    {
                        var candidate = line.Length == 0 ? word : line + " " + word;
                        if (line.Length > 0 && _graphics.MeasureString(candidate, font).Width > width)
                        {
                            lines.Add(line);
                            line = word;
                        }
                        else
                        {
                            line = candidate;
                        }
                    }
                    lines.Add(line);
                }
                return lines;
            }

            /// <summary>The image at the content width (or less, to fit a page), on a new page when under half a page is left.</summary>
            public void Image(string path)
            {
                using (var image = XImage.FromFile(path))
                {
                    var pageRoom = _height - _top - _bottom;
                    if (Room < pageRoom / 2)
                    {
                        NewPage();
                    }
                    var scale = Math.Min(ContentWidth / image.PointWidth, (Room - 4) / image.PointHeight);
                    _y += 4;
                    _graphics.DrawImage(image, _left, _y, image.PointWidth * scale, image.PointHeight * scale);
                    _y += image.PointHeight * scale;
                }
            }

            public byte[] Save()
            {
                using (var stream = new MemoryStream())
                {
                    _document.Save(stream, false);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Gives PDFsharp one sans-serif face, regular or bold, from the system's font files:
        /// Arial from the Windows font folder, else DejaVu Sans (Linux).
        /// </summary>
        private class FileFontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo(isBold ? "bold" : "regular");
            }

            public byte[] GetFont(string faceName)
            {
                var bold = faceName == "bold";
                var candidates = new[]
                {
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), bold ? "arialbd.ttf" : "arial.ttf"),
                    bold ? "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf" : "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"
                };
                var file = candidates.FirstOrDefault(File.Exists);
                if (file == null)
                {
                    throw new FileNotFoundException("No font file found for the report.", candidates[0]);
                }
                return File.ReadAllBytes(file);
            }
        }
    }
}
