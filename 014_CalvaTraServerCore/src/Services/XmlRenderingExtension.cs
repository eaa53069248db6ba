/*
 * Renders a processed Telerik report as an xlsx workbook through ClosedXML. Render opens the
 * output stream from the callback. A visitor then walks the element tree and writes text box names
 * once as a header row, followed by one row of values per detail section, into a single "Export"
 * sheet. The workbook is saved to the stream.
 */
namespace CalvaTra.Server.Core.Services
{
    using ClosedXML.Excel;
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Telerik.Reporting.Processing;

    public class XmlRenderingExtension : IRenderingExtension
    {
        /// <summary>
        /// Returns false when the key is absent; otherwise the stored value must be a bool.
        /// </summary>
        static bool ShouldCountOnly(System.Collections.IDictionary renderingContext)
        {
            return renderingContext.Contains("CountOnly") &&
                (bool)renderingContext["CountOnly"];
        }

        public bool Render(Report report,
                           System.Collections.Hashtable renderingContext,
                           System.Collections.Hashtable deviceInfo,
                           CreateStream createStreamCallback,
                           EvaluateHeaderFooterExpressions evalHeaderFooterCallback)
        {
            if (ShouldCountOnly(renderingContext))
            {
                return true;
            }

            // Header and footer expressions are evaluated once, as page 1 of 1.
            evalHeaderFooterCallback(1, 1, report);

            Stream reportStream = createStreamCallback("report/Excel", "xlsx", Encoding.UTF8, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
            new ExcelReportWriter(reportStream).Write(report);

            // Finish runs only when the returned stream implements IRenderStream, after the
            // workbook has been saved into it.
            var stream = reportStream as IRenderStream;
            if (stream != null)
            {
                stream.Finish();
            }

            return true;
        }

        void Telerik.Reporting.IExtension.Initialize(System.Collections.Hashtable deviceInfo)
        {
        }

        public void Dispose()
        {
        }
    }

    // Writes the data.
    internal class ExcelReportWriter : ProcessingElementVisitor
    {
        public ExcelReportWriter(Stream stream)
        {
            this.writer = stream;
            this.wb = new XLWorkbook();
            this.ws = wb.Worksheets.Add("Export");
        }

        public void Write(Report report)
        {
            // The visit fills the sheet first; SaveAs then writes the whole workbook to the
            // stream.
            this.Visit(report);
            wb.SaveAs(writer);
        }
    }

    internal abstract class ProcessingElementVisitor
    {
        public Stream writer;
        public IXLWorksheet ws;
        public XLWorkbook wb;
        /// <summary>
        /// Holds the one-based row shared across the recursive visit; headers ensures the header
        /// row is written only once.
        /// </summary>
        int row = 1;
        private bool headers = false;

        /// <summary>
        /// column is the element's one-based position among its parent's children, and 0 for the
        /// root.
        /// </summary>
        protected virtual void Visit(LayoutElement element, int column = 0)
        {
            if(element is TextBox)
            {
                VisitTextBox(element, column, this.row);
            }

            var elementChildren = element.GetChildElements().ToList();

            foreach (var child in elementChildren)
            {
                // Before the first child of the first detail section, the names of that section's
                // TextBox children fill the current row, and the row advances. With text boxes A
                // and B, row 1 gets their names and row 2 their values.
                if(element is DetailSection && elementChildren.IndexOf(child) == 0 && !headers)
                {
                    foreach (var header in elementChildren) {
                        if (header is TextBox)
                        {
                            VisitTextBox(header, elementChildren.IndexOf(header) + 1, this.row, true);
                        }
                    }
                    this.row += 1;
                    this.headers = true;
                }

                this.Visit(child, elementChildren.IndexOf(child) + 1);

                // After a detail section's last child the row advances, so each detail section
                // takes one row.
                if (element is DetailSection && elementChildren.IndexOf(child) == elementChildren.Count - 1)
                {
                    this.row += 1;
                }
            }
        }

        protected virtual void VisitTextBox(LayoutElement element, int column, int row, bool isHeader = false)
        {
            if (isHeader)
            {
                ws.Cell(row, column).Value = ((TextBox)element).Name;
                return;
            }

            // Value cells are written only for text boxes placed directly in a detail section;
            // other text boxes leave no cell.
            if(element.ParentElement is DetailSection)
            {
                ws.Cell(row, column).Value = XLCellValue.FromObject(((TextBox)element).Value);
            }
        }
    }
}
