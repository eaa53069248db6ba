/*
 * Maps one- or two-character table ids to integer codes, base ids, short display names and
 * per-field converters, and builds snake_case SQL table and column names. Values move both ways.
 * GetSQLValue turns a field's stored value into an object for SQL. The Encode overloads turn
 * strings, reference lists, dates and decimals into byte lists of base-128 digits, whose leading
 * byte can carry padding, place-count and sign flags. DecodeReferenceString and the
 * ReferenceString branch of Encode are inverses over three-byte id groups. KeywordsDictionary
 * tells whether a word is a reserved SQL word and fills its table on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.Implementation.FieldConverters;
using CalvaTra.Server.Implementation.Output;
using System.Globalization;
using Newtonsoft.Json;

namespace CalvaTra.Server
{
    internal static class DataConverters
    {
        /// <summary>
        /// Returns a converter for a listed pair of last id character and field index, and null for
        /// any other pair. Ids ending in 'R' and 'o' share the same three converters for fields 39
        /// to 41, and 'B' and 'V' both use VendorTermsConverter, at fields 4 and 24. The id must be
        /// non-empty, since Last() throws on an empty string.
        /// </summary>
        public static IFieldConverter GetFieldConverter(string tableId, int fieldIndex)
        {
            switch (tableId.Last()) // check last character since we need to distinguish between REK, ROK, and DR
            {
                case 'B':
                    switch (fieldIndex)
                    {
                        case 4: return new VendorTermsConverter();
                        case 28: return new SerialLotNumbersConverter();
                        default: break;
                    }

                    break;
                case 'I':
                    if (fieldIndex == 43) { return new ItemUPCConverter(); }    
                    break;
                case 'D':
                    if (fieldIndex == 4) { return new DepositPayTypeConverter(); }
                    break;
                case 'R':
                    if (fieldIndex == 39) { return new InvoiceDetailTaxableWeightConverter(); }
                    if (fieldIndex == 40) { return new InvoiceDetailQuoteRevisionConverter(); }
                    if (fieldIndex == 41) { return new InvoiceDetailSerialNumbersConverter(); }
                    break;
                case 'V':
                    if (fieldIndex == 24) { return new VendorTermsConverter(); }
                    break;
                case 'l':
                    if (fieldIndex == 0) { return new APCheckIdConverter(); }
                    break;
                case 'o':
                    if (fieldIndex == 39) { return new InvoiceDetailTaxableWeightConverter(); }
                    if (fieldIndex == 40) { return new InvoiceDetailQuoteRevisionConverter(); }
                    if (fieldIndex == 41) { return new InvoiceDetailSerialNumbersConverter(); }
                    break;
                default: break;
            }

            return null;
        }

        /// <summary>
        /// The low byte gives the last character and, for codes of 256 or more, the quotient by 256
        /// gives the first: 16706 is 65 * 256 + 66, so it yields "AB", while 66 alone yields "B".
        /// </summary>
        public static string FileCharInt_to_TableId(int filechar)
        {
            string result = Convert.ToChar(filechar % 256).ToString();
            if (filechar >= 256)
            {
                result = Convert.ToChar((int)Math.Floor((double)filechar / 256)).ToString() + result;
            }
            return result;
        }
        /// <summary>
        /// A two-character id carries its first character in the high byte, so it round-trips
        /// through FileCharInt_to_TableId.
        /// </summary>
        public static int TableId_to_FileCharInt(string tableId)
        {
            if (tableId.Length < 1 || tableId.Length > 2)
            {
                throw new ArgumentException("Table Id must be at least 1 character and not more than 2 characters!");
            }
            // "AB" gives 65 * 256 + 66 = 16706, and a one-character id is just its character code.
            return (tableId.Length > 1 ? tableId[0] * 256 : 0) + tableId[tableId.Length - 1];
        }
        /// <summary>
        /// A non-string, null, blank, unparsable or out-of-range input gives 0, because TryParse
        /// leaves the out value at zero on failure. Surrounding whitespace and a leading sign are
        /// accepted, but group separators are not, so "1,000" gives 0.
        /// </summary>
        public static long StringToInt64OrZero(object o)
        {
            Int64.TryParse((o as string)?.Trim(), System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out var number);
            return number;
        }
        /// <summary>
        /// For example "Ac" becomes "L", "Ao" becomes "R", and "AB" and "B" both become "B".
        /// </summary>
        public static string GetBaseTableId(string tableId)
        {
            if (tableId.Length < 1 || tableId.Length > 2)
            {
                // this shouldn't happen a table id should be 1 character for real tables and 2 characters for posted tables.  Whatever, just return the id
                return tableId;
            }

            // the last character defines the table; a posted table's leading character is dropped.
            // Lower-case a to g all map to the base table "L" and "o" to "R"; any other last
            // character stands for itself.
            switch (tableId.Substring(tableId.Length - 1, 1))
            {
                case "a":
                case "b":
                case "c":
                case "d":
                case "e":
                case "f":
                case "g":
                    tableId = "L";
                    break;
                case "o":
                    tableId = "R";
                    break;
                default:
                    tableId = tableId.Substring(tableId.Length - 1, 1);
                    break;
            }
            return tableId;
        }
        /// <summary>
        /// A last character with code 32 or below, or 127 or above, is replaced by its decimal code
        /// padded to at least three digits, and a two-character id keeps its first character plus
        /// an apostrophe. A lone character 5 gives "005", and "A" followed by character 200 gives
        /// "A'200". Printable ids come back unchanged.
        /// </summary>
        public static string GetShortName(string cramTableId)
        {
            int intVal = cramTableId.Last();
            if (intVal <= 32 || intVal >= 127)
            {
                cramTableId = (cramTableId.Length > 1 ? cramTableId.First().ToString() + "'" : "") + intVal.ToString("000");
            }
            return cramTableId;
        }

        #region SQL Helpers
        /// <summary>
        /// Turns a Pascal- or camel-case name into lower snake_case, and returns null or empty
        /// input as given. An underscore goes before a capital that follows a lower-case letter or
        /// a dropped separator, and before the last capital of an acronym when a lower-case letter
        /// follows it. So "HTTPServer" becomes "http_server" and "ItemID2" becomes "item_id2". A
        /// capital after a digit gets no underscore, so "Item2Name" becomes "item2name".
        /// </summary>
        public static string ToSqlName(string name)
        {
            if (name == "LedgerEntry") return "ledger_entries";
            if (string.IsNullOrEmpty(name)) return name;

            var sb = new StringBuilder(name.Length + Math.Min(2, name.Length / 5));
            var prevCategory = default(UnicodeCategory?);

            for (int currentIndex = 0; currentIndex < name.Length; currentIndex++)
            {
                char currentChar = name[currentIndex];

                // Clearing prevCategory after a copied underscore keeps the next capital from
                // adding a second one.
                if (currentChar == '_')
                {
                    sb.Append('_');
                    prevCategory = null;
                    continue;
                }

                UnicodeCategory currentCategory = char.GetUnicodeCategory(currentChar);
                switch (currentCategory)
                {
                    case UnicodeCategory.UppercaseLetter:
                    case UnicodeCategory.TitlecaseLetter:
                        if (prevCategory == UnicodeCategory.SpaceSeparator ||
                            prevCategory == UnicodeCategory.LowercaseLetter ||
                            (prevCategory != UnicodeCategory.DecimalDigitNumber &&
                            prevCategory != null &&
                            currentIndex > 0 &&
                            currentIndex + 1 < name.Length &&
                            char.IsLower(name[currentIndex + 1])))
                        {
                            sb.Append('_');
                        }
                        currentChar = char.ToLower(currentChar);
                        break;

                    case UnicodeCategory.LowercaseLetter:
                    case UnicodeCategory.DecimalDigitNumber:
                        if (prevCategory == UnicodeCategory.SpaceSeparator)
                        {
                            sb.Append('_');
                        }
                        break;

                    // Spaces, hyphens, dots and other such characters are dropped. After the first
                    // kept character they mark a separator, so the next letter or digit gets
                    // exactly one underscore. "Due Date" becomes "due_date", while a leading space
                    // adds nothing.
                    default:
                        if (prevCategory != null)
                            prevCategory = UnicodeCategory.SpaceSeparator;
                        continue;
                }

                sb.Append(currentChar);
                prevCategory = currentCategory;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Detail tables take "_detail" and posted tables take "_posted", except that
        /// "ledger_entries" pairs with "ledger_entry_details". Any other TableType value throws.
        /// </summary>
        public static string GetTableName(string baseName, TableType type)
        {
            switch (type)
            {
                case TableType.Header:
                    return baseName;
                case TableType.Detail:
                    if (baseName == "ledger_entries") return "ledger_entry_details";
                    return baseName + "_detail";
                case TableType.Posted:
                    return baseName + "_posted";
                default:
                    throw new ArgumentException("Unknown table type.");
            }
        }

        /// <summary>
        /// Header and detail tables keep their id in field 0. A posted table uses field 0 of its
        /// header table, found through GetHeaderTable.
        /// </summary>
        public static TableField GetIdField(IUserTable cramTable, TableType type)
        {
            switch (type)
            {
                case TableType.Header:
                case TableType.Detail:
                    return cramTable[0]; // first field IS the id field

                case TableType.Posted:
                    return GetHeaderTable(cramTable)[0]; // first field of the header file is the id field

                default:
                    throw new ArgumentException("Unknown table type");
            }
        }

        /// <summary>
        /// Only trailing empty items are dropped. The backward scan stops at the last item with a
        /// non-empty field, so [A, empty, B, empty, empty] yields the first three. An all-empty
        /// collection leaves endIndex at -1, and Take(0) yields nothing.
        /// </summary>
        public static IEnumerable<IItemTable> GetItems(IItemCollection collection)
        {
            int endIndex;

            // start from the end
            for (endIndex = collection.Count - 1; endIndex >= 0; endIndex--)
            {
                if (!IsEmpty(collection[endIndex])) // we found the first non-empty item
                {
                    break;
                }
            }

            return collection.Take(endIndex + 1);
        }

        /// <summary>
        /// An item with no fields counts as empty. A single field that OutputValue.IsEmpty does not
        /// accept makes the item non-empty.
        /// </summary>
        public static bool IsEmpty(IItemTable item)
        {
            for (int i = 0; i < item.Count; i++)
            {
                var field = item[i];
                if (!OutputValue.IsEmpty(field)) // not empty/default?
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The last character of a posted id names its header table, which is looked up on the same
        /// user. A one-character id and a missing header both throw ArgumentException.
        /// </summary>
        private static IUserTable GetHeaderTable(IUserTable cramTable)
        {
            if (cramTable.Id.Length < 2)
            {
                throw new ArgumentException("Table isn't a posted table");
            }

            IUserTable header = cramTable.User.TryGetTable(cramTable.Id.Substring(cramTable.Id.Length - 1, 1));
            if (header != null)
            {
                return header;
            }

            throw new ArgumentException("Unable to find header table");
        }
        #endregion SQL Helpers

        #region Encoding/Decoding Helpers

        /// <summary>
        /// In tables whose header SQL name is "ledger_entries", an *_id column holding 0 or an
        /// empty string becomes null. A string field with a Boolean SQL type goes through
        /// Convert.ToBoolean. A date keeps only its day as DateOnly, and a value that is not a
        /// DateTime gives null. Any failure, including an unknown type, is rethrown as a plain
        /// Exception whose message names the field's SQL name.
        /// </summary>
        public static object GetSQLValue(CramField field)
        {
            try
            {
                switch (field.Type)
                {
                    case VariableType.Integer:
                        if (field.Table.SQLHeaderTableName == "ledger_entries" && field.SQLName.EndsWith("_id") && Convert.ToInt64(field.Value) == 0) return null;
                        return Convert.ToInt64(field.Value);

                    case VariableType.TwoPlace:
                    case VariableType.FourPlace:
                    case VariableType.SixPlace:
                        return field.Value;

                    case VariableType.Date:
                        var date = field.Value as DateTime?;
                        if (!date.HasValue) return null;
                        return DateOnly.FromDateTime(date.Value);

                    case VariableType.String:
                        if (field.Table.SQLHeaderTableName == "ledger_entries" && field.SQLName.EndsWith("_id") && field.Value.ToString() == "") return null;
                        if (field.SQLType == NpgsqlTypes.NpgsqlDbType.Boolean) return Convert.ToBoolean(field.Value);
                        return field.Value.ToString();

                    case VariableType.ReferenceString:
                        return DecodeReferenceString(field.Value as byte[]);

                    default:
                        throw new ArgumentException("Unknown field type.");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + " Thrown when getting SQL value of '" + field.SQLName + "'");
            }
        }

        /// <summary>
        /// Each full three-byte group is read as b0 * 16384 + b1 * 128 + b2, so bytes 0, 1, 5 give
        /// 133. Zero ids are skipped, a shorter trailing group is ignored, and null data gives
        /// "[]".
        /// </summary>
        private static string DecodeReferenceString(byte[] data)
        {
            var ids = new List<int>();
            if (data != null)
            {
                for (int i = 0; i + 3 <= data.Length; i += 3)
                {
                    int id = data[i] * 16384 + data[i + 1] * 128 + data[i + 2];
                    if (id > 0) ids.Add(id);
                }
            }
            return JsonConvert.SerializeObject(ids);
        }

        /// <summary>
        /// Field types other than String and ReferenceString return an empty list. A string first
        /// passes through the optional converter, an empty result becomes a single 0 byte, and
        /// Encoding.ASCII writes any non-ASCII character as '?'.
        /// </summary>
        public static List<byte> Encode(string data, VariableType cramFieldType, IFieldConverter converter = null, bool isIdField = false)
        {
            var binary = new List<byte>();
            switch (cramFieldType)
            {
                case VariableType.String:
                    if (converter != null)
                    {
                        data = converter.SQLtoCram(data);
                    }
                    if (data.Length == 0)
                    {
                        binary.Add(0);
                        break;
                    }
                    // A non-id string whose first character comes after 'z' gets a leading NUL
                    // byte; id fields are written as given.
                    if (data[0] > 'z' && !isIdField)
                    {
                        data = '\0' + data;
                    }
                    binary.AddRange(Encoding.ASCII.GetBytes(data));
                    break;
                // Inverse of DecodeReferenceString: each positive id becomes three base-128
                // digits, most significant first, so 133 gives 0, 1, 5. Ids of zero or below are
                // skipped, and a null or empty list gives a single 0 byte.
                case VariableType.ReferenceString:
                    var ids = JsonConvert.DeserializeObject<List<int>>(data);
                    if (ids == null || ids.Count < 1)
                    {
                        binary.Add(0);
                        break;
                    }

                    foreach (var id in ids)
                    {
                        if (id > 0)
                        {
                            long t1 = Convert.ToInt64(id);
                            byte t2;
                            // The first digit exceeds 127 for ids from 2097152, and Convert.ToByte
                            // throws OverflowException from 4194304 on.
                            t2 = Convert.ToByte(t1 / (128 * 128)); binary.Add(t2); t1 = t1 - t2 * (128 * 128);
                            t2 = Convert.ToByte(t1 / 128); binary.Add(t2); t1 = t1 - t2 * 128;
                            t2 = Convert.ToByte(t1); binary.Add(t2);
                        }
                    }
                    break;
            }

            return binary;
        }

        /// <summary>
        /// Null and every non-Date type are written as a single 0 byte.
        /// </summary>
        public static List<byte> Encode(DateTime? data, VariableType cramFieldType)
        {
            var binary = new List<byte>();

            if (data == null)
            {
                binary.Add(0);
            }
            else if (cramFieldType == VariableType.Date)
            {
                int days = (data.Value.Date - new DateTime(2000, 1, 1)).Days;
                // Counting forward days from 1 leaves 0 free for no date: the base day gives 1,
                // ten days later gives 11, and the day before gives -1.
                if (days >= 0) days++;
                // The int converts to decimal here, so the decimal overload does the encoding; 11
                // becomes the single byte 11.
                binary = Encode(days, VariableType.Integer, false);
            }
            else
            {
                binary.Add(0);
            }

            return binary;
        }

        /// <summary>
        /// Zero is a single 0 byte. Any other value is scaled to a whole number, split into
        /// base-128 digits of its magnitude, and flagged in its leading byte. Without isFloating
        /// the field type sets the factor: 100, 10000 or 1000000 for two, four or six places, 1 for
        /// Integer and Date. Other types give 0, and Convert.ToInt64 rounds any leftover fraction.
        /// </summary>
        public static List<byte> Encode(decimal data, VariableType cramFieldType, bool isFloating = false)
        {
            var binary = new List<byte>();

            if (data == 0.0M)
            {
                binary.Add(0);
            }
            else
            {
                // huge conversion because floats are encoded differently than integers
                long val; int scale = 0;
                // The scale reported by DecimalRaw is rounded up to an even place count, ignoring
                // the field type: with a scale of 1, 1.5 is stored as 150 with a two-place flag.
                // Scales above 6 throw.
                if (isFloating)
                {
                    DecimalRaw corrected = new DecimalRaw { Value = data };
                    scale = corrected.Scale;
                    switch (scale)
                    {
                        case 0: val = Convert.ToInt64(data); break;
                        case 1:
                        case 2: val = Convert.ToInt64(data * 100); break;
                        case 3:
                        case 4: val = Convert.ToInt64(data * 10000); break;
                        case 5:
                        case 6: val = Convert.ToInt64(data * 1000000); break;
                        default: throw new InvalidOperationException("Floating point decimals must be either 2, 4, or 6 place." + Environment.NewLine + "Value recieved was " + data);
                    }
                }
                else
                {
                    switch (cramFieldType)
                    {
                        case VariableType.Integer:
                        case VariableType.Date:
                            val = Convert.ToInt64(data); break;
                        case VariableType.TwoPlace:
                            val = Convert.ToInt64(data * 100); break;
                        case VariableType.FourPlace:
                            val = Convert.ToInt64(data * 10000); break;
                        case VariableType.SixPlace:
                            val = Convert.ToInt64(data * 1000000); break;
                        default:
                            val = 0; break;
                    }
                }

                // from top to bottom
                for (long tot = Math.Abs(val); tot != 0; tot /= 128)
                {
                    byte t2 = Convert.ToByte(tot % 128);
                    binary.Insert(0, t2);
                }

                // a value that rounds to zero is encoded like zero
                if (binary.Count == 0) binary.Add(0);

                if (isFloating)
                {
                    // A leading byte above 10 is moved behind a 0 pad, then 0x10, 0x20 or 0x30
                    // marks two, four or six places: 150 splits to 1, 22 and becomes 0x11, 22.
                    if (binary[0] > 10) binary.Insert(0, 0); // padding byte
                    switch (scale)
                    {
                        case 1:
                        case 2: binary[0] += 0x10; break;
                        case 3:
                        case 4: binary[0] += 0x20; break;
                        case 5:
                        case 6: binary[0] += 0x30; break;
                    }
                }
                else
                {
                    // For example, 100 becomes 0, 100.
                    if (binary[0] > 58) binary.Insert(0, 0); // padding byte
                }

                // Both paths leave the leading byte at 58 or less, so adding 0x40 only sets bit 6:
                // TwoPlace -12.34 becomes 0x49, 82.
                if (val < 0) binary[0] += 0b_0100_0000; // negative bit

            }

            return binary;
        }
        #endregion Encoding/Decoding Helpers
    }

    /// <summary>
    /// Matching ignores case, because the word is lower-cased and all keys are lower case;
    /// IsKeyword reads only the keys.
    /// </summary>
    internal static class KeywordsDictionary
    {
        // Pretty much a hash table.
        // this is a private data member with only one entry point - IsKeyword()
        static Dictionary<string, string> keywords = new Dictionary<string, string>();

        public static bool IsKeyword(string word)
        {
            // An empty dictionary means not yet loaded, so the table is filled by the first call.
            if (KeywordsDictionary.keywords.Count < 1)
            {
                AddKeywords();
            }
            return keywords.ContainsKey(word.ToLower());
        }
        /// <summary>
        /// Each value says whether the word is fully reserved or may still name a function or type.
        /// Dictionary.Add throws on a repeated key, so each word must appear once.
        /// </summary>
        private static void AddKeywords()
        {
            keywords.Add("all", "reserved");
            keywords.Add("analyse", "reserved");
            keywords.Add("analyze", "reserved");
            keywords.Add("and", "reserved");
            keywords.Add("any", "reserved");
            keywords.Add("array", "reserved");
            keywords.Add("as", "reserved");
            keywords.Add("asc", "reserved");
            keywords.Add("asymmetric", "reserved");
            keywords.Add("authorization", "reserved (can be function or type name)");
            keywords.Add("binary", "reserved (can be function or type name)");
            keywords.Add("both", "reserved");
            keywords.Add("case", "reserved");
            keywords.Add("cast", "reserved");
            keywords.Add("check", "reserved");
            keywords.Add("collate", "reserved");
            keywords.Add("collation", "reserved (can be function or type name)");
            keywords.Add("column", "reserved");
            keywords.Add("concurrently", "reserved (can be function or type name)");
            keywords.Add("constraint", "reserved");
            keywords.Add("create", "reserved");
            keywords.Add("cross", "reserved (can be function or type name)");
            keywords.Add("current_catalog", "reserved");
            keywords.Add("current_date", "reserved");
            keywords.Add("current_role", "reserved");
            keywords.Add("current_schema", "reserved (can be function or type name)");
            keywords.Add("current_time", "reserved");
            keywords.Add("current_timestamp", "reserved");
            keywords.Add("current_user", "reserved");
            keywords.Add("default", "reserved");
            keywords.Add("deferrable", "reserved");
            keywords.Add("desc", "reserved");
            keywords.Add("distinct", "reserved");
            keywords.Add("do", "reserved");
            keywords.Add("else", "reserved");
            keywords.Add("end", "reserved");
            keywords.Add("except", "reserved");
            keywords.Add("false", "reserved");
            keywords.Add("fetch", "reserved");
            keywords.Add("for", "reserved");
            keywords.Add("foreign", "reserved");
            keywords.Add("freeze", "reserved (can be function or type name)");
            keywords.Add("from", "reserved");
            keywords.Add("full", "reserved (can be function or type name)");
            keywords.Add("grant", "reserved");
            keywords.Add("group", "reserved");
            keywords.Add("having", "reserved");
            keywords.Add("ilike", "reserved (can be function or type name)");
            keywords.Add("in", "reserved");
            keywords.Add("initially", "reserved");
            keywords.Add("inner", "reserved (can be function or type name)");
            keywords.Add("intersect", "reserved");
            keywords.Add("into", "reserved");
            keywords.Add("is", "reserved (can be function or type name)");
            keywords.Add("isnull", "reserved (can be function or type name)");
            keywords.Add("join", "reserved (can be function or type name)");
            keywords.Add("lateral", "reserved");
            keywords.Add("leading", "reserved");
            keywords.Add("left", "reserved (can be function or type name)");
            keywords.Add("like", "reserved (can be function or type name)");
            keywords.Add("limit", "reserved");
            keywords.Add("localtime", "reserved");
            keywords.Add("localtimestamp", "reserved");
            keywords.Add("natural", "reserved (can be function or type name)");
            keywords.Add("not", "reserved");
            keywords.Add("notnull", "reserved (can be function or type name)");
            keywords.Add("null", "reserved");
            keywords.Add("offset", "reserved");
            keywords.Add("on", "reserved");
            keywords.Add("only", "reserved");
            keywords.Add("or", "reserved");
            keywords.Add("order", "reserved");
            keywords.Add("outer", "reserved (can be function or type name)");
            keywords.Add("overlaps", "reserved (can be function or type name)");
            keywords.Add("placing", "reserved");
            keywords.Add("primary", "reserved");
            keywords.Add("references", "reserved");
            keywords.Add("returning", "reserved");
            keywords.Add("right", "reserved (can be function or type name)");
            keywords.Add("select", "reserved");
            keywords.Add("session_user", "reserved");
            keywords.Add("similar", "reserved (can be function or type name)");
            keywords.Add("some", "reserved");
            keywords.Add("symmetric", "reserved");
            keywords.Add("table", "reserved");
            keywords.Add("tablesample", "reserved (can be function or type name)");
            keywords.Add("then", "reserved");
            keywords.Add("to", "reserved");
            keywords.Add("trailing", "reserved");
            keywords.Add("true", "reserved");
            keywords.Add("union", "reserved");
            keywords.Add("unique", "reserved");
            keywords.Add("user", "reserved");
            keywords.Add("using", "reserved");
            keywords.Add("variadic", "reserved");
            keywords.Add("verbose", "reserved (can be function or type name)");
            keywords.Add("when", "reserved");
            keywords.Add("where", "reserved");
            keywords.Add("window", "reserved");
            keywords.Add("with", "reserved");
        }

    }
}
