/*
 * Base of header and line fields: subclasses supply the table, name, status and a settable value,
 * and this base adds an integer view and a string conversion of that value.
 */
using System;
using System.Globalization;

namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// A field of a table; converts to its value as a string.
    /// </summary>
    public abstract class TableField
    {
        public abstract IUserTable Table { get; }
        public abstract string Name { get; }
        public abstract StatusFlag StatusFlag { get; }
        public abstract object Value { get; set; }

        public int IntValue
        {
            get
            {
                var value = Value;
                if (value == null)
                    return 0;
                // A string is trimmed and parsed as an invariant integer, so " 42 " gives 42,
                // while "4.5" or "" gives 0; any other value goes through Convert.ToInt32.
                if (value is string s)
                    return int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : 0;
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
        }

        public static implicit operator string(TableField field)
        {
            // A null field or a null value gives null, not an empty string.
            return field == null || field.Value == null ? null : Convert.ToString(field.Value, CultureInfo.InvariantCulture);
        }
    }
}
