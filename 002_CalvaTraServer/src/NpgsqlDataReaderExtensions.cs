/*
 * Reads one column from an NpgsqlDataReader and substitutes a default when it is SQL NULL: null
 * for dates, zero for decimals and integers, and an empty string for strings. Callers therefore
 * never need their own IsDBNull check.
 */
using System;
using System.Text;

namespace CalvaTra.Server
{
    public static class NpgsqlDataReaderExtensions
    {
        // safe functions for NpgsqlDataReader
        public static DateTime? SafeGetDateTime(this Npgsql.NpgsqlDataReader reader, int column)
        {
            if (reader.IsDBNull(column))
            {
                return null;
            }
            else
            {
                return reader.GetDateTime(column);
            }
        }

        public static decimal SafeGetDecimal(this Npgsql.NpgsqlDataReader reader, int column)
        {
            if (reader.IsDBNull(column))
            {
                // This equals zero; the trailing zeros only set the decimal's scale to six.
                return 0.000000M;
            }
            else
            {
                return reader.GetDecimal(column);
            }
        }

        public static long SafeGetInt64(this Npgsql.NpgsqlDataReader reader, int column)
        {
            if (reader.IsDBNull(column))
            {
                return 0;
            }
            else
            {
                return reader.GetInt64(column);
            }
        }

        public static int SafeGetInt32(this Npgsql.NpgsqlDataReader reader, int column)
        {
            if (reader.IsDBNull(column))
            {
                return 0;
            }
            else
            {
                return reader.GetInt32(column);
            }
        }

        public static short SafeGetInt16(this Npgsql.NpgsqlDataReader reader, int column)
        {
            if (reader.IsDBNull(column))
            {
                return 0;
            }
            else
            {
                return reader.GetInt16(column);
            }
        }

        public static string SafeGetString(this Npgsql.NpgsqlDataReader reader, int column)
        {
            if (reader.IsDBNull(column))
            {
                return "";
            }
            else
            {
                // The column's type name picks the read. Bigint and boolean columns are read
                // natively and then turned into text, so true gives "True". Every other type goes
                // to GetString.
                string prop = reader.GetDataTypeName(column);
                switch (prop)
                {
                    case "bigint":
                        return reader.GetInt64(column).ToString();
                    case "boolean":
                        return reader.GetBoolean(column).ToString();
                }
                return reader.GetString(column);
            }
        }

    }
}
