/*
 * Converts a quote revision string to JSON and back. The string is a group ID, or '*' for priced
 * by item, followed by an optional '#' (revision changed) and an optional '$' (auto ordered).
 * CramToSQL strips '$' before '#', and QuoteRevision.ToCramString rebuilds the string with the
 * suffixes in the order that stripping expects.
 */
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json;
using NpgsqlTypes;

namespace CalvaTra.Server.Implementation.FieldConverters
{
    public class InvoiceDetailQuoteRevisionConverter : IFieldConverter
    {
        public NpgsqlDbType Type => NpgsqlDbType.Jsonb;

        public string CramToSQL(string value)
        {
            // Blank input serializes a QuoteRevision with every flag false and no group ID.
            var data = new QuoteRevision();
            if (!string.IsNullOrWhiteSpace(value))
            {
                if (value.EndsWith("$"))
                {
                    data.IsAutoOrdered = true;
                    value = value.TrimEnd('$');
                }
                if (value.EndsWith("#"))
                {
                    data.IsRevisionChanged = true;
                    value = value.TrimEnd('#');
                }
                // Only an exact remaining "*" sets the flag. For example, "G1#$" gives
                // IsAutoOrdered, IsRevisionChanged and GroupId "G1", and ToCramString returns
                // "G1#$".
                if (value == "*")
                {
                    data.IsPricedByItem = true;
                }
                else
                {
                    // A remainder that is only whitespace is stored as a null group ID.
                    data.GroupId = !string.IsNullOrWhiteSpace(value) ? value : null;
                }
            }
            return JsonConvert.SerializeObject(data);
        }

        public string SQLtoCram(string value)
        {
            var data = JsonConvert.DeserializeObject<QuoteRevision>(value);
            return data.ToCramString();
        }
    }

    public class QuoteRevision
    {
        [JsonProperty("group_id")]
        public string GroupId { get; set; }

        [JsonProperty("is_auto_ordered")]
        public bool IsAutoOrdered { get; set; }

        [JsonProperty("is_priced_by_item")]
        public bool IsPricedByItem { get; set; }

        [JsonProperty("is_revision_changed")]
        public bool IsRevisionChanged { get; set; }

        public string ToCramString()
        {
            // The suffix order is '*', '#', '$', which CramToSQL strips in reverse.
            return GroupId + (IsPricedByItem ? "*" : "") + (IsRevisionChanged ? "#" : "") + (IsAutoOrdered ? "$" : "");
        }
    }
}
