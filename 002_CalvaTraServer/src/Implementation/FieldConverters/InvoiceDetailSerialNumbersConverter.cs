/*
 * Splits an invoice line's serial field into an optional job class ID and a serial, lot or service
 * ticket list. The ID is the text before the first comma and the list is what follows it; both are
 * serialized as a JobSerialLotNumbers. SQLtoCram relies on JobSerialLotNumbers.ToCramString, which
 * writes the ID back ahead of a comma-led list.
 */
using System.Linq;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json;
using NpgsqlTypes;

namespace CalvaTra.Server.Implementation.FieldConverters
{
    public class InvoiceDetailSerialNumbersConverter : IFieldConverter
    {
        public NpgsqlDbType Type => NpgsqlDbType.Jsonb;

        public string CramToSQL(string value)
        {
            string jobClassId = null;
            // "J1,S1,S2" gives job class "J1" with serials S1 and S2, and "J1" alone is all job
            // class. ",S1" has no job class and only has its outer commas trimmed.
            if (!value.StartsWith(",") && value.Contains(","))
            {
                var values = value.Split(',');
                jobClassId = values[0];
                value = string.Join(",", values.Skip(1));
            }
            else if (!value.StartsWith(","))
            {
                jobClassId = value;
                value = string.Empty;
            }
            else if (value.StartsWith(","))
            {
                value = value.Trim(',');
            }
            var data = string.IsNullOrWhiteSpace(value) ? new JobSerialLotNumbers() : new JobSerialLotNumbers(value);
            data.JobClassId = jobClassId;
            return JsonConvert.SerializeObject(data);
        }

        public string SQLtoCram(string value)
        {
            var data = JsonConvert.DeserializeObject<JobSerialLotNumbers>(value);
            return data.ToCramString();
        }
    }
}
