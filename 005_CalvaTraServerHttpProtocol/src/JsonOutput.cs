/*
 * Converts server output objects into JSON objects. ToJson picks a converter by output type: a
 * command becomes its name plus optional data, print output becomes Base64 text, and a record
 * becomes a table object with its header and, when present, items and posted values. Property
 * lists keep only the first value of each field name and add a single StatusFlag property. A field
 * that refers to a foreign table nests a table object: the full one when the foreign record has
 * values, otherwise a stub that holds only the key.
 */
using Newtonsoft.Json.Linq;
using CalvaTra.Server.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaTra.Server.HttpProtocol
{
    static internal class JsonOutput
    {
        public static JObject ToJson(IOutput output)
        {
            switch (output.Type)
            {
                case OutputType.Command: return ToJsonCommand((IOutputCommand)output);
                case OutputType.Data: return ToJsonData((IOutputRecord)output);
                case OutputType.PrintData: return ToJsonPrintData((IOutputPrintData)output);
                // Any other output type throws ArgumentException.
                default: throw new ArgumentException("Invalid output type", "output");
            }
        }

        public static JObject ToJsonCommand(IOutputCommand command)
        {
            // A null Data gives a JSON null "data" property; anything else is converted with
            // JToken.FromObject.
            return new JObject(
                new JProperty("type", "command"),
                new JProperty("command", command.Name),
                new JProperty("data", command.Data == null ? null : JToken.FromObject(command.Data))
            );
        }

        public static JObject ToJsonPrintData(IOutputPrintData data)
        {
            // The byte payload is Base64 text, e.g. the bytes 0x01 0x02 become "AQI=".
            return new JObject(
                new JProperty("type", "print"),
                new JProperty("data", Convert.ToBase64String(data.Data))
            );
        }

        public static JObject ToJsonData(IOutputRecord record)
        {
            return new JObject(
                new JProperty("type", "data"),
                new JProperty("data", ToJsonTable(record))
            );
        }

        /// <summary>
        /// The header is always present, but "items" appears only when there is at least one item
        /// and "posted" only when Posted is non-null, so readers must treat a missing key as empty.
        /// </summary>
        public static JObject ToJsonTable(IOutputRecord record)
        {
            var ret = new JObject(
                new JProperty("tableName", record.Table.Name),
                new JProperty("isChanged", record.IsChanged),
                new JProperty("isLoaded", record.IsLoaded),
                new JProperty("header", new JObject(ToJsonProperties(record.Values)))
            );

            if (record.Items.Count > 0)
                ret.Add(new JProperty("items", ToJsonItems(record.Items)));

            if (record.Posted != null)
                ret.Add(new JProperty("posted", new JObject(ToJsonProperties(record.Posted))));

            return ret;
        }

        /// <summary>
        /// Converts a set of output values into JSON properties.
        /// </summary>
        /// <param name="values">The values</param>
        /// <returns>JSON properties</returns>
        private static IEnumerable<JProperty> ToJsonProperties(IEnumerable<IOutputValue> values)
        {
            // Tracks names already emitted, so only the first value for a field name is kept and
            // later duplicates are dropped.
            var names = new HashSet<string>();

            foreach (var value in values)
            {
                if (!names.Contains(value.Field.Name))
                {
                    names.Add(value.Field.Name);
                    yield return ToJsonValue(value);
                }

                // StatusFlag is emitted once, taken from the first value whose field has a flag
                // other than None; e.g. fields A (None), B (flag x), C (flag y) yield A, B,
                // StatusFlag = x, C.
                if (value.Field.StatusFlag != StatusFlag.None && !names.Contains("StatusFlag"))
                {
                    names.Add("StatusFlag");
                    yield return new JProperty("StatusFlag", value.Field.StatusFlag);
                }
            }
        }

        private static JProperty ToJsonValue(IOutputValue value)
        {
            // A value with no foreign table becomes a plain name and value property.
            if (value.ForeignTable == null)
                return new JProperty(value.Field.Name, value.Value);

            // If the foreign record has Values, it is converted in full; otherwise a stub marked
            // not changed and not loaded is built, whose header maps the name of foreign Table[0]
            // to this value, e.g. a value 42 gives a header with that one name set to 42.
            var table = value.ForeignTable.Values != null ? ToJsonTable(value.ForeignTable) : new JObject(
                new JProperty("tableName", value.ForeignTable.Table.Name),
                new JProperty("isChanged", false),
                new JProperty("isLoaded", false),
                new JProperty("header", new JObject(new JProperty(value.ForeignTable.Table[0].Name, value.Value)))
            );

            return new JProperty(value.Field.Name, table);
        }

        /// <summary>
        /// Converts table items into a JSON array
        /// </summary>
        /// <param name="items">The items</param>
        /// <returns>A JSON array</returns>
        private static JArray ToJsonItems(IList<IOutputItem> items)
        {
            // Each item's values go through the same deduplication and StatusFlag rule as the
            // header.
            return new JArray(items.Select(i => new JObject(ToJsonProperties(i.Values))));
        }
    }

}
