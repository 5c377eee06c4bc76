using Microsoft.Reporting.WinForms;
using Reason.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Reason.Report
{
    /// <summary>
    /// Prints, previews or e-mails as PDF the report of all items (dtAllItems) or of the checked
    /// items (dtItems and dtItemParams), with the columns MainView fills. Print and preview lay the
    /// report out as a FlowDocument; the PDF comes from LocalReport and the definitions
    /// Report\AllItems.rdlc and Report\CheckedItems.rdlc, which name the same parameters and columns.
    /// </summary>
    public partial class ReportManager : Window
    {
        /// <summary>Headings of the report columns, by the column names MainView gives.</summary>
        private static readonly Dictionary<string, string> ColumnHeadings = new Dictionary<string, string>
        {
            { "Item_Id", "Item" }, { "Item_Identifier", "Identifier" }, { "Parameter_Name", "Parameter" },
            { "Parameter_Value", "Value" }, { "Note", "Note" }, { "Description", "Description" }, { "Link", "Links" }
        };

        private bool _allItems;

        public ReportManager()
        {
            InitializeComponent();
        }

        /// <summary>One row per item parameter: Parameter_Name, Parameter_Value, Item_Id, and in every row SelectedQueryName, RegisteredUser, CurrentDate, PermutationDisplay.</summary>
        public DataTable dtAllItems { get; set; }

        /// <summary>One row per item specific field of a checked item: Parameter_Name ("Caption = value"), Parameter_Value, Item_Id.</summary>
        public DataTable dtItemParams { get; set; }

        /// <summary>One row per checked item: Item_Id, Item_Identifier, Note, Description, Link, and in every row SelectedQueryName, RegisteredUser, CurrentDate.</summary>
        public DataTable dtItems { get; set; }

        #region Report actions
        public void PrintReport(bool allItems)
        {
            try
            {
                Print(allItems);
            }
            finally
            {
                // MainView shows this window only for the preview: closing it keeps an unshown
                // window from holding the application open.
                Close();
            }
        }

        /// <summary>
        /// Puts the report in the window; MainView then shows it with ShowDialog.
        /// </summary>
        public void PrintPreview(bool allItems)
        {
            _allItems = allItems;
            ReportViewer.Document = CreateDocument(allItems);
        }

        /// <summary>
        /// Writes the report as PDF to the data folder and attaches it to a new Outlook e-mail;
        /// without Outlook, offers to save the PDF.
        /// </summary>
        public void EmailPDF(bool allItems)
        {
            try
            {
                var pdf = Path.Combine(ApplicationConfiguration.ApplicationDataFolder, "Report.pdf");
                File.WriteAllBytes(pdf, RenderPDF(allItems));
                try
                {
                    var outlookApp = new Microsoft.Office.Interop.Outlook.Application();
                    var mailItem = (Microsoft.Office.Interop.Outlook._MailItem)outlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                    mailItem.Attachments.Add(pdf, 1, 1, "Report.pdf");
                    mailItem.Subject = "Reason report";
                    mailItem.Display(Type.Missing);
                }
                catch (Exception ex)
                {
                    ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                    View.MainView.SavePDFFile(pdf);
                }
            }
            finally
            {
                Close();
            }
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            Print(_allItems);
        }

        private void Print(bool allItems)
        {
            var printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                // A new document: the one in the viewer keeps its own layout.
                var document = CreateDocument(allItems);
                document.PageWidth = printDialog.PrintableAreaWidth;
                document.PageHeight = printDialog.PrintableAreaHeight;
                document.ColumnWidth = printDialog.PrintableAreaWidth;
                printDialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, ReportTitle(allItems));
            }
        }
        #endregion

        #region Report content
        private static string ReportTitle(bool allItems)
        {
            return allItems ? "All Items" : "Checked Items";
        }

        /// <summary>
        /// The report heading as { report parameter, label, value }, from the first row (MainView
        /// writes the same values in every row).
        /// </summary>
        private List<string[]> GetHeading(bool allItems)
        {
            var table = allItems ? dtAllItems : dtItems;
            var row = table.Rows.Count > 0 ? table.Rows[0] : null;
            Func<string, string> value = column => row == null ? "" : row[column].ToString();
            DateTime date;
            var heading = new List<string[]>
            {
                new[] { "QueryName", "Query", value("SelectedQueryName") },
                new[] { "RegisteredUser", "Registered user", value("RegisteredUser") },
                new[] { "ReportDate", "Date", DateTime.TryParse(value("CurrentDate"), out date) ? date.ToShortDateString() : value("CurrentDate") }
            };
            if (allItems)
            {
                heading.Insert(1, new[] { "Permutation", "Permutation", value("PermutationDisplay") });
            }
            return heading;
        }

        /// <summary>
        /// The report tables, each named as its data set in the definition and holding the columns
        /// it shows.
        /// </summary>
        private List<DataTable> GetTables(bool allItems)
        {
            if (allItems)
            {
                return new List<DataTable> { dtAllItems.DefaultView.ToTable("dtAllItems", false, "Item_Id", "Parameter_Name", "Parameter_Value") };
            }
            return new List<DataTable>
            {
                dtItems.DefaultView.ToTable("dtItems", false, "Item_Id", "Item_Identifier", "Note", "Description", "Link"),
                dtItemParams.DefaultView.ToTable("dtItemParams", false, "Item_Id", "Parameter_Name")
            };
        }

        private FlowDocument CreateDocument(bool allItems)
        {
            var document = new FlowDocument { FontFamily = new FontFamily("Arial"), FontSize = 12, PagePadding = new Thickness(48) };
            document.Blocks.Add(new Paragraph(new Run(ReportTitle(allItems))) { FontSize = 20, FontWeight = FontWeights.Bold });
            foreach (var heading in GetHeading(allItems))
            {
                document.Blocks.Add(new Paragraph(new Run(heading[1] + ": " + heading[2])) { Margin = new Thickness(0) });
            }
            foreach (var table in GetTables(allItems))
            {
                var rows = new TableRowGroup();
                rows.Rows.Add(Row(table.Columns.Cast<DataColumn>().Select(c => ColumnHeadings[c.ColumnName]), FontWeights.Bold));
                foreach (DataRow row in table.Rows)
                {
                    rows.Rows.Add(Row(row.ItemArray.Select(v => v.ToString()), FontWeights.Normal));
                }
                var grid = new Table { CellSpacing = 0, Margin = new Thickness(0, 16, 0, 0) };
                grid.RowGroups.Add(rows);
                document.Blocks.Add(grid);
            }
            return document;
        }

        private static TableRow Row(IEnumerable<string> cells, FontWeight fontWeight)
        {
            var row = new TableRow { FontWeight = fontWeight };
            foreach (var cell in cells)
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run(cell))));
            }
            return row;
        }

        private byte[] RenderPDF(bool allItems)
        {
            string mimeType;
            string encoding;
            string extension;
            string[] streams;
            Warning[] warnings;

            var definition = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Report", (allItems ? "AllItems" : "CheckedItems") + ".rdlc");
            using (var report = new LocalReport { ReportPath = definition })
            {
                report.SetParameters(GetHeading(allItems).Select(h => new ReportParameter(h[0], h[2])));
                report.DataSources.Clear();
                foreach (var table in GetTables(allItems))
                {
                    report.DataSources.Add(new ReportDataSource(table.TableName, table));
                }
                return report.Render("PDF", null, out mimeType, out encoding, out extension, out streams, out warnings);
            }
        }
        #endregion
    }
}
