/*
 * Converts a field's text between its CRAM and SQL forms for one Npgsql type.
 */
using NpgsqlTypes;

namespace CalvaTra.Server.Interfaces
{
    public interface IFieldConverter
    {
        NpgsqlDbType Type { get; }
        string CramToSQL(string value);
        string SQLtoCram(string value);
    }
}
