/*
 * Packs a tender record into a JSON object for a Jsonb column and unpacks it again. CramToSQL
 * peels the delimited string from the right: first the trailing '*' and '+' flags, then the
 * sections split by control characters 3, 2 and 1 (location, amount, operator). It then reads an
 * optional name or remark prefix, leaving a pay type character followed by a transaction ID.
 * SQLtoCram writes the same fields back in the opposite order, so the two methods must agree on
 * delimiters and on the order of the flag suffixes. TenderedDetails carries the fields under their
 * JSON names.
 */
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json;
using NpgsqlTypes;
using System;
using System.Linq;
using System.Text;

namespace CalvaTra.Server.Implementation.FieldConverters
{
    public class DepositPayTypeConverter : IFieldConverter
    {
        public NpgsqlDbType Type => NpgsqlDbType.Jsonb;

        public string CramToSQL(string value)
        {
            // Blank or whitespace input skips parsing and serializes the defaults: amount 0, both
            // flags false and every string null.
            var details = new TenderedDetails();
            if (!string.IsNullOrWhiteSpace(value))
            {
                // '*' is checked before '+' because SQLtoCram appends '+' first and '*' last.
                // TrimEnd removes every trailing copy, not just one.
                if (value.EndsWith("*"))
                {
                    details.IsDepositTotal = true;
                    value = value.TrimEnd('*');
                }

                if (value.EndsWith("+"))
                {
                    details.IsBatchCreditCards = true;
                    value = value.TrimEnd('+');
                }

                value = value.TrimEnd('\x04'); // STATUS
                var parts = value.Split('\x03'); // STATUS COORDINATES
                if (parts.Length > 1 && !string.IsNullOrWhiteSpace(parts[1]))
                {
                    details.Location = parts[1];
                }

                // Example: " A B C123\x01OP\x0225.00\x03" has an empty location and an amount of
                // 25.00. The next split gives operator "OP", leaving " A B C123" for the prefix
                // step.
                parts = parts[0].Split('\x02'); // STATUS AMOUNT
                if (parts.Length > 1 && !string.IsNullOrWhiteSpace(parts[1]))
                {
                    details.AmountTendered = Convert.ToDecimal(parts[1]);
                }

                parts = parts[0].Split('\x01'); // STATUS REFK
                if (parts.Length > 1)
                {
                    details.Operator = parts[1];
                }

                // A '*' prefix marks a remark and a leading space marks a name. In both cases the
                // last space-separated word is the pay code, so " A B C123" gives Name "A B",
                // PayTypeId "C" and TransactionId "123".
                if (parts[0].StartsWith("*"))
                {
                    var temps = parts[0].TrimStart('*').Split(' ');
                    details.Remark = string.Join(" ", temps.Take(temps.Length - 1));
                    value = temps.Last();
                }
                else if (parts[0].StartsWith(" "))
                {
                    var temps = parts[0].TrimStart(' ').Split(' ');
                    details.Name = string.Join(" ", temps.Take(temps.Length - 1));
                    value = temps.Last();
                }
                else
                {
                    value = parts.First();
                }

                if (value.Length > 0)
                {
                    details.PayTypeId = value.First()
                        .ToString(); // TENDERTYPEID                
                }

                if (value.Length > 1)
                {
                    details.TransactionId = value.Substring(1); // TRANSACTIONID
                }
            }

            return JsonConvert.SerializeObject(details).ToString();
        }

        public string SQLtoCram(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return string.Empty;

            var details = JsonConvert.DeserializeObject<TenderedDetails>(value);
            // Name wins over Remark when both are set. Each prefix ends with a space so that
            // CramToSQL can split off the pay code as the last word.
            var sb = new StringBuilder();
            // STATUS REFK
            if (!string.IsNullOrWhiteSpace(details.Name))
            {
                sb.Append(" " + details.Name + " "); 
            }
            else if (!string.IsNullOrWhiteSpace(details.Remark))
            {
                sb.Append("*" + details.Remark + " "); 
            }
            sb.Append(details.PayTypeId); // TENDERTYPEID   
            sb.Append(details.TransactionId); // TRANSACTIONID
            sb.Append('\x01');
            sb.Append(details.Operator);
            // STATUS AMOUNT
            sb.Append('\x02');
            // The amount is always written, so a string that had no amount section comes back with
            // "0" after the \x02.
            sb.Append(details.AmountTendered);
            // STATUS COORDINATES
            sb.Append('\x03');
            // The \x04 terminator is written only with a location; CramToSQL trims it whether or
            // not it is present.
            if (!string.IsNullOrWhiteSpace(details.Location))
            {
                sb.Append(details.Location);
                sb.Append('\x04');
            }

            if (details.IsBatchCreditCards)
            {
                sb.Append('+');
            }

            if (details.IsDepositTotal)
            {
                sb.Append('*');
            }

            return sb.ToString();
        }
    }

    public class TenderedDetails
    {
        [JsonProperty(PropertyName = "amount_tendered")]
        public decimal AmountTendered { get; set; }

        [JsonProperty(PropertyName = "is_batch_credit_cards")]
        public bool IsBatchCreditCards { get; set; }

        [JsonProperty(PropertyName = "is_deposit_total")]
        public bool IsDepositTotal { get; set; }

        [JsonProperty(PropertyName = "location")]
        public string Location { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "operator")]
        public string Operator { get; set; }

        [JsonProperty(PropertyName = "pay_type_id")]
        public string PayTypeId { get; set; }

        [JsonProperty(PropertyName = "remark")]
        public string Remark { get; set; }

        [JsonProperty(PropertyName = "transaction_id")]
        public string TransactionId { get; set; }
    }
}
