/*
 * Parses a comma-separated list that holds one of three kinds of entry: lot numbers with optional
 * quantities, serial numbers, or a single service ticket ID. The result is stored as JSON. The
 * SerialLotNumbers constructor picks one kind for the whole list, and ToCramString writes the
 * filled kind back with a leading comma. JobSerialLotNumbers adds a job class ID in front, and
 * LotQty parses and prints one "Id/Qty" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json;
using NpgsqlTypes;

namespace CalvaTra.Server.Implementation.FieldConverters
{
    public class SerialLotNumbersConverter : IFieldConverter
    {
        public NpgsqlDbType Type => NpgsqlDbType.Jsonb;

        public string CramToSQL(string value)
        {
            // Outer commas are removed, so ",L1/3,L2/4" as written by ToCramString parses the same
            // as "L1/3,L2/4".
            value = value.Trim(',');
            return JsonConvert.SerializeObject(new SerialLotNumbers(value));
        }

        public string SQLtoCram(string value)
        {
            var data = JsonConvert.DeserializeObject<SerialLotNumbers>(value);
            return data.ToCramString();
        }
    }

    public class JobSerialLotNumbers : SerialLotNumbers
    {
        public JobSerialLotNumbers()
        { }

        public JobSerialLotNumbers(string data)
            : base(data)
        { }

        public string JobClassId { get; set; }

        public override string ToCramString()
        {
            // The base string is either empty or starts with a comma, so the job class ID ends at
            // the first comma, which is where InvoiceDetailSerialNumbersConverter splits it off.
            return JobClassId + base.ToCramString();
        }
    }

    public class SerialLotNumbers
    {
        [JsonProperty("serial_numbers")]
        public List<string> SerialNumbers { get; set; } = new List<string>();

        [JsonProperty("lot_numbers")]
        public List<LotQty> LotNumQtys { get; set; } = new List<LotQty>();

        public SerialLotNumbers()
        {}

        // {|LotNum/Qty,|LotNum/Qty,|Lot
        //  ,|SerialNum,|SerialNum,|SerialNum
        //  ,|
        //  ,}ServiceTicketId
        //  or empty
        public SerialLotNumbers(string data)
        {
            if (string.IsNullOrWhiteSpace(data))
                return;

            var splits = data.Split(',');
            // The whole list is read as lots if any entry starts with '|' or contains exactly one
            // '/' followed by an integer; "L1/3,X" makes both entries LotQty objects.
            if (splits.Where(n => n.StartsWith("|") ||
                (n.Count(s => s == '/') == 1 && int.TryParse(n.Split('/')[1], out _))).FirstOrDefault() != null)
            {
                foreach (var split in splits)
                {
                    LotNumQtys.Add(new LotQty(split));
                }
            }
            else if (splits.Count() == 1 && splits[0].StartsWith("}"))
            {
                long num;
                if (long.TryParse(splits[0].Trim('}'), out num))
                {
                    ServiceTicketId = num;
                    return;
                }
                throw new ArgumentException(string.Format("{0} is not a valid service ticket id", splits[0].Trim('}')));
            }
            else
            {
                SerialNumbers = splits.ToList();
            }
        }

        [JsonProperty("service_ticket_id")]
        public long? ServiceTicketId { get; set; }

        public virtual string ToCramString()
        {
            // Only one kind is written, checked in this order: serials, then lots, then the
            // service ticket.
            if (SerialNumbers.Count > 0)
            {
                return "," + string.Join(",", SerialNumbers);
            }
            // Lots with quantities are written as Id/Qty. Lots with no quantity are each given
            // back their '|' prefix so that they are read as lots again when parsed.
            if (LotNumQtys.Any(l => l.Quantity != 0))
            {
                return "," + string.Join(",", LotNumQtys);
            }
            if (LotNumQtys.Count > 0)
            {
                return ",|" + string.Join(",|", LotNumQtys);
            }
            if (ServiceTicketId != null)
            {
                return ",}" + ServiceTicketId.ToString();
            }
            return string.Empty;
        }
    }

    public class LotQty
    {
        public LotQty()
        {}

        public LotQty(string data)
        {
            // For "|L1/5" the '/' branch runs after this one and overwrites Id with "|L1", so in
            // that case the prefix is kept.
            if (data.StartsWith("|"))
            {
                Id = data.TrimStart('|');
            }
            // More than one '/' throws ArgumentException, and a non-integer quantity makes
            // int.Parse throw.
            if (data.Contains("/"))
            {
                var str = data.Split('/');
                if (str.Count() != 2)
                {
                    throw new ArgumentException(data + " is not a valid lot number/qty");
                }

                Id = str[0];
                Quantity = int.Parse(str[1]);
            }
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        public override string ToString()
        {
            // A zero quantity prints the bare ID. This is why ToCramString adds '|' back when no
            // lot has a quantity.
            if (Quantity == 0)
            {
                return Id;
            }
            return string.Join("/", new[] {Id, Quantity.ToString()});
        }
    }
}
