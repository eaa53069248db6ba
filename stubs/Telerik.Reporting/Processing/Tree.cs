// Stand-in for Telerik Reporting (licensed, not served): the processed report, a tree of layout elements made from
// the definition and its data: one element per non-detail section, one DetailSection per data row, the text boxes
// with their evaluated values. Tables, crosstabs, groups, charts and sub-reports are not laid out.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.Reporting.Processing
{
    public abstract class LayoutElement
    {
        private readonly List<LayoutElement> children = new List<LayoutElement>();

        public LayoutElement ParentElement { get; private set; }

        public IEnumerable<LayoutElement> GetChildElements() => children;

        internal void Add(LayoutElement child)
        {
            child.ParentElement = this;
            children.Add(child);
        }

        internal IEnumerable<LayoutElement> Descendants() => children.SelectMany(c => new[] { c }.Concat(c.Descendants()));
    }

    public class Report : LayoutElement
    {
        internal Report(string documentName, IDictionary<string, object> parameters, ExpressionContext context)
        {
            DocumentName = documentName;
            Parameters = parameters;
            Context = context;
        }

        internal string DocumentName { get; }

        internal IDictionary<string, object> Parameters { get; }

        internal ExpressionContext Context { get; }

        /// <summary>Re-evaluates the page header and footer text boxes for a page.</summary>
        internal void EvaluatePage(int pageNumber, int pageCount)
        {
            Context.PageNumber = pageNumber;
            Context.PageCount = pageCount;
            foreach (Section section in GetChildElements().OfType<Section>().Where(s => s.IsPageSection))
                foreach (TextBox textBox in section.Descendants().OfType<TextBox>())
                    textBox.Evaluate(Context);
        }
    }

    public class DetailSection : LayoutElement
    {
    }

    /// <summary>A report, page or group header/footer section.</summary>
    internal sealed class Section : LayoutElement
    {
        public Section(string kind) => Kind = kind;

        public string Kind { get; }

        public bool IsPageSection => Kind.StartsWith("Page");
    }

    /// <summary>An item other than a text box (panel, table, picture...): holds its child items.</summary>
    internal sealed class ItemElement : LayoutElement
    {
    }

    public class TextBox : LayoutElement
    {
        private readonly string expression;
        private readonly IDictionary<string, object> row;

        internal TextBox(string name, string expression, IDictionary<string, object> row)
        {
            Name = name;
            this.expression = expression;
            this.row = row;
        }

        public string Name { get; }

        public object Value { get; private set; }

        internal void Evaluate(ExpressionContext context)
        {
            try
            {
                Value = context.Evaluate(expression, row);
            }
            catch (Exception ex)
            {
                Value = "#ERROR# " + ex.Message;
            }
        }
    }
}
