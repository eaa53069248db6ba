/*
 * Converts vendor payment terms between a '*'-led string and JSON. The string holds a header of up
 * to four '}'-separated fields (remark, recurring, pay by serial, electronic pay). Any number of
 * '|'-separated detail segments follow, each with up to six '}'-separated fields. Terms and Detail
 * parse by position and write back through Helpers.BuildString. BuildString prepends fields from
 * last to first, so trailing empty fields are dropped while interior empty fields keep their
 * separators.
 */
using CalvaTra.Server.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using NpgsqlTypes;

namespace CalvaTra.Server.Implementation.FieldConverters
{
    public class VendorTermsConverter : IFieldConverter
    {
        public NpgsqlDbType Type => NpgsqlDbType.Jsonb;

        public string CramToSQL(string value)
        {
            return  JsonConvert.SerializeObject(new Terms(value));
        }

        public string SQLtoCram(string value)
        {
            var data = JsonConvert.DeserializeObject<Terms>(value);
            // A JSON "null" body deserializes to null and is written as an empty string.
            if (data == null)
                return string.Empty;
            return data.ToString();
        }
    }

    public class Terms
    {
        [JsonProperty("remark")]
        public string Remark { get; set; } = string.Empty;

        [JsonProperty("recurring")]
        public string Recurring { get; set; } = string.Empty;

        [JsonProperty("pay_by_serial")]
        public string PayBySerial { get; set; } = string.Empty;

        [JsonProperty("electronic_pay")]
        public string ElectronicPay { get; set; } = string.Empty;

        [JsonProperty("details")]
        public List<Detail> Details { get; set; } = new List<Detail>();

        public Terms()
        { }

        public Terms(string data)
        {
            // Trim removes '*' from both ends, including the one that ToString inserts at the
            // start.
            data = data.Trim('*');
            var splits = data.Split('|');
            // Segment 0 is always the header, so a string starting with '|' has an empty header
            // and only details.
            for (int i = 0; i < splits.Length; i++)
            {
                if (i == 0)
                {
                    var items = splits[i].Split('}');
                    if (items.Length > 0)
                        Remark = items[0];
                    if (items.Length > 1)
                        Recurring = items[1];
                    if (items.Length > 2)
                        PayBySerial = items[2];
                    if (items.Length > 3)
                        ElectronicPay = items[3];
                }
                else
                {
                    var detail = new Detail(splits[i]);
                    Details.Add(detail);
                }
            }
        }

        public override string ToString()
        {
            // Terms with no details and blank header fields give an empty string, without the '*'.
            if (Details.Count < 1 && string.IsNullOrWhiteSpace(Remark + Recurring + PayBySerial + ElectronicPay))
                return string.Empty;

            var sb = new StringBuilder();
            // Fields are prepended in reverse order. Remark "", Recurring "R", PayBySerial "" and
            // ElectronicPay "E" build "}R}}E", which parses back to the same four fields.
            Helpers.BuildString(sb, ElectronicPay);
            Helpers.BuildString(sb, PayBySerial);
            Helpers.BuildString(sb, Recurring);
            Helpers.BuildString(sb, Remark);

            string detailsString = string.Join("|", Details);
            if (!string.IsNullOrWhiteSpace(detailsString))
            {
                sb.Append("|");
                sb.Append(detailsString);
            }

            // The '*' is inserted after the details are appended, so it leads the whole string.
            sb.Insert(0, "*"); 

            return sb.ToString();
        }
    }


    public class Detail
    {
        [JsonProperty("entered_due")]
        public string EnteredDue { get; set; } = string.Empty;

        [JsonProperty("entered_due_percent")]
        public string EnteredDuePercent { get; set; } = string.Empty;

        [JsonProperty("entered_discount_due")]
        public string EnteredDiscountDue { get; set; } = string.Empty;

        [JsonProperty("entered_discount_percent")]
        public string EnteredDiscountPercent { get; set; } = string.Empty;

        [JsonProperty("spare_01")]
        public string Spare01 { get; set; } = string.Empty;

        [JsonProperty("spare_02")]
        public string Spare02 { get; set; } = string.Empty;

        public Detail()
        { }

        public Detail(string data)
        {
            // "10}2}5}1" fills the first four fields and leaves the spares empty. ToString drops
            // the empty spares and returns "10}2}5}1".
            var items = data.Split('}');
            if (items.Length > 0)
                EnteredDue = items[0];
            if (items.Length > 1)
                EnteredDuePercent = items[1];
            if (items.Length > 2)
                EnteredDiscountDue = items[2];
            if (items.Length > 3)
                EnteredDiscountPercent = items[3];
            if (items.Length > 4)
                Spare01 = items[4];
            if (items.Length > 5)
                Spare02 = items[5];
        }

        public override string ToString()
        { 
            var sb = new StringBuilder();
            Helpers.BuildString(sb, Spare02);
            Helpers.BuildString(sb, Spare01);
            Helpers.BuildString(sb, EnteredDiscountPercent);
            Helpers.BuildString(sb, EnteredDiscountDue);
            Helpers.BuildString(sb, EnteredDuePercent);
            Helpers.BuildString(sb, EnteredDue);
            return sb.ToString();
        }

    }

    static class Helpers
    {
        /// <summary>
        /// A blank value is skipped only while the builder is empty, which covers trailing fields.
        /// Once anything is present, each value, blank or not, is prepended along with a '}'
        /// separator.
        /// </summary>
        public static void BuildString(StringBuilder sb, string data)
        {
            if (!string.IsNullOrWhiteSpace(data) || sb.Length > 0)
            {
                if (sb.Length > 0)
                    sb.Insert(0, "}");
                sb.Insert(0, data);
            }
        }
    }
}
