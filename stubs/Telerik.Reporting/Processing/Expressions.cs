// Stand-in for Telerik Reporting (licensed, not served): evaluates the plain forms of report expressions
// ("= Fields.X", "= Parameters.X.Value", string concatenation with '...' literals, Format, IIf, Now/Today,
// Sum/Count/Avg/Min/Max over the detail rows, PageNumber/PageCount, =, <>, And, Or, Not) with DynamicExpresso.
// Text that does not start with "=" is a literal.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DynamicExpresso;

namespace Telerik.Reporting.Processing
{
    /// <summary>
    /// Evaluates a report expression by rewriting its Telerik syntax into C# and running it with
    /// DynamicExpresso. Fields is bound to the given row, or to the first row when none is given,
    /// and Parameters to the report parameters. Only the functions set up in Evaluate exist here.
    /// Aggregates always run over every row given to the context, whereas Telerik Reporting scopes
    /// them to the current group.
    /// </summary>
    internal sealed class ExpressionContext
    {
        private readonly IReadOnlyList<IDictionary<string, object>> rows;
        private readonly IDictionary<string, object> parameters;

        public ExpressionContext(IReadOnlyList<IDictionary<string, object>> rows, IDictionary<string, object> parameters)
        {
            this.rows = rows ?? new List<IDictionary<string, object>>();
            this.parameters = parameters;
        }

        public int PageNumber { get; set; } = 1;

        public int PageCount { get; set; } = 1;

        public object Evaluate(string expression, IDictionary<string, object> row)
        {
            if (expression == null) return null;
            string text = expression.Trim();
            if (!text.StartsWith("=")) return expression;
            Interpreter interpreter = new Interpreter()
                .SetVariable("Fields", Expando(row ?? rows.FirstOrDefault()))
                .SetVariable("Parameters", Expando(parameters))
                .SetVariable("PageNumber", PageNumber)
                .SetVariable("PageCount", PageCount)
                .SetFunction("Now", (Func<DateTime>)(() => DateTime.Now))
                .SetFunction("Today", (Func<DateTime>)(() => DateTime.Today))
                .SetFunction("Format", (Func<string, object, string>)((f, a) => string.Format(CultureInfo.CurrentCulture, f, a)))
                .SetFunction("Format", (Func<string, object, object, string>)((f, a, b) => string.Format(CultureInfo.CurrentCulture, f, a, b)))
                .SetFunction("Format", (Func<string, object, object, object, string>)((f, a, b, c) => string.Format(CultureInfo.CurrentCulture, f, a, b, c)))
                .SetFunction("IIf", (Func<bool, object, object, object>)((c, a, b) => c ? a : b))
                .SetFunction("CStr", (Func<object, string>)(v => Convert.ToString(v, CultureInfo.CurrentCulture)))
                .SetFunction("Sum", (Func<string, decimal>)(f => Values(f).Sum(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture))))
                .SetFunction("Avg", (Func<string, decimal>)(f => Values(f).Select(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture)).DefaultIfEmpty().Average()))
                .SetFunction("Min", (Func<string, object>)(f => Values(f).Min()))
                .SetFunction("Max", (Func<string, object>)(f => Values(f).Max()))
                .SetFunction("Count", (Func<string, int>)(f => f == "" ? rows.Count : Values(f).Count()));
            return interpreter.Eval(Rewrite(text.Substring(1)));
        }

        private IEnumerable<object> Values(string field) =>
            rows.Select(r => r.TryGetValue(field, out object v) ? v : null).Where(v => v != null && !(v is DBNull));

        private static ExpandoObject Expando(IDictionary<string, object> values)
        {
            var expando = new ExpandoObject();
            if (values != null)
                foreach (KeyValuePair<string, object> pair in values)
                    ((IDictionary<string, object>)expando)[pair.Key] = pair.Value is DBNull ? null : pair.Value;
            return expando;
        }

        /// <summary>Telerik's expression syntax to C#: string literals, aggregates and operators.</summary>
        private static string Rewrite(string expression)
        {
            var result = new StringBuilder();
            int i = 0;
            while (i < expression.Length)
            {
                char c = expression[i];
                if (c == '\'' || c == '"')
                {
                    int end = expression.IndexOf(c, i + 1);
                    if (end < 0) end = expression.Length;
                    string literal = expression.Substring(i + 1, Math.Max(0, end - i - 1));
                    result.Append('"').Append(literal.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
                    i = end + 1;
                    continue;
                }
                int next = expression.IndexOfAny(new[] { '\'', '"' }, i);
                if (next < 0) next = expression.Length;
                result.Append(Operators(expression.Substring(i, next - i)));
                i = next;
            }
            return result.ToString();
        }

        private static string Operators(string code)
        {
            code = Regex.Replace(code, @"\b(Sum|Avg|Min|Max|Count)\(\s*Fields\.(\w+)\s*\)", "$1(\"$2\")");
            code = Regex.Replace(code, @"\bCount\(\s*\)", "Count(\"\")");
            // Parameters.X.Label is turned into the parameter's value here, whereas in Telerik
            // Reporting Label gives the display text of the selected value.
            code = Regex.Replace(code, @"\bParameters\.(\w+)\.(Value|Label)\b", "Parameters.$1");
            code = Regex.Replace(code, @"\bFields\.\[([^\]]+)\]", m => "Fields." + Regex.Replace(m.Groups[1].Value, @"\W", "_"));
            code = code.Replace("<>", "!=");
            code = Regex.Replace(code, @"(?<![=!<>])=(?!=)", "==");
            code = Regex.Replace(code, @"\bAnd\b", "&&");
            code = Regex.Replace(code, @"\bOr\b", "||");
            code = Regex.Replace(code, @"\bNot\b", "!");
            return code;
        }
    }
}
