// Stand-in for Microsoft.Reporting.WinForms (ReportViewer), a package not served here: only the
// members the program calls. LocalReport.cs writes the PDF through PDFsharp.
using System.Data;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// A value for a parameter declared in the report definition (ReportParameters).
    /// </summary>
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }

    /// <summary>
    /// The rows for a data set of the report definition, matched by name.
    /// </summary>
    public class ReportDataSource
    {
        public ReportDataSource(string name, DataTable value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public DataTable Value { get; private set; }
    }

    /// <summary>
    /// A warning of a render; the stand-in gives none.
    /// </summary>
    public class Warning
    {
    }
}
