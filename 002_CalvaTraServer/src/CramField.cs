using NpgsqlTypes;

namespace CalvaTra.Server
{
    /// <summary>
    /// One CRAM field as the database engine writes it to SQL.
    /// </summary>
    internal class CramField
    {
        public VariableType Type { get; set; }
        public SQLTable Table { get; set; }
        public string SQLName { get; set; }
        public object Value { get; set; }
        public NpgsqlDbType SQLType { get; set; }
    }

    internal class SQLTable
    {
        public string SQLHeaderTableName { get; set; }
    }

    internal enum TableType
    {
        Header,
        Detail,
        Posted
    }

    internal enum VariableType
    {
        Integer,
        TwoPlace,
        FourPlace,
        SixPlace,
        Date,
        String,
        ReferenceString
    }

    /// <summary>
    /// A decimal with its scale, as its raw bits hold it.
    /// </summary>
    internal struct DecimalRaw
    {
        public decimal Value;

        public int Scale { get { return (decimal.GetBits(Value)[3] >> 16) & 0xFF; } }
    }
}
