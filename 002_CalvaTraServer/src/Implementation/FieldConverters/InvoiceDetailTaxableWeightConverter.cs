/*
 * Converts a taxable-weight string to JSON and back. The first character is the taxable code, and
 * the rest is a weight with its unit, optionally followed by "TW" and a total weight with its
 * unit. TaxableWeight holds the five parts as strings, and ToCramString reassembles them.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json;
using NpgsqlTypes;

namespace CalvaTra.Server.Implementation.FieldConverters
{
    public class InvoiceDetailTaxableWeightConverter : IFieldConverter
    {
        public NpgsqlDbType Type => NpgsqlDbType.Jsonb;

        public string CramToSQL(string value)
        {
            // Only characters 2 to 255 are read, split on "TW"; "Y12.5LBTW1,250LB" gives "12.5LB"
            // and "1,250LB".
            var parts = new string(value.Skip(1).Take(254).ToArray()).Split(new[]{ "TW" }, StringSplitOptions.None) ?? new[] { string.Empty, string.Empty };

            // The number pattern takes its first match, which begins at the start of the text, so
            // text starting with a character other than a digit, '+', ',' or '.' yields an empty
            // weight. Commas are removed, so the example gives Weight "12.5", Unit "LB",
            // TotalWeight "1250" and TotalUnit "LB". A blank taxable character is trimmed to
            // empty.
            return JsonConvert.SerializeObject(
                new TaxableWeight
                {
                    Taxable = new string(value.Take(1).ToArray()).Trim() ?? string.Empty,
                    Weight = Regex.Match(parts[0], @"[\d+,\.]*\d*").Value.Replace(",", ""),
                    Unit = Regex.Match(parts[0], @"\D+$").Value,
                    TotalWeight = parts.Length > 1 ? Regex.Match(parts[1], @"[\d+,\.]*\d*").Value.Replace(",", "") : string.Empty,
                    TotalUnit = parts.Length > 1 ? Regex.Match(parts[1], @"\D+$").Value : string.Empty,
                });
        }

        public string SQLtoCram(string value)
        {
            var data = JsonConvert.DeserializeObject<TaxableWeight>(value);
            return data.ToCramString();
        }
    }

    public class TaxableWeight
    {
        public string ToCramString()
        {
            // When all five fields are blank there is no value, and it is written as an empty
            // string rather than a lone space.
            if (string.IsNullOrWhiteSpace(Taxable + Weight + Unit + TotalWeight + TotalUnit))
                return string.Empty;

            // PadLeft(1) restores a single space when Taxable was trimmed to empty. This keeps the
            // weight at the second character, where CramToSQL expects it.
            return Taxable.PadLeft(1) + Weight + Unit + (!string.IsNullOrWhiteSpace(TotalWeight) ? "TW" + TotalWeight + TotalUnit : "");
        }

        [JsonProperty("taxable")]
        public string Taxable { get; set; } = string.Empty;

        [JsonProperty("weight")]
        public string Weight { get; set; } = string.Empty;

        [JsonProperty("unit")]
        public string Unit { get; set; } = string.Empty;

        [JsonProperty("total_weight")]
        public string TotalWeight { get; set; } = string.Empty;

        [JsonProperty("total_unit")]
        public string TotalUnit { get; set; } = string.Empty;
    }
}
