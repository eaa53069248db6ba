// Stand-in for Telerik Reporting (licensed, not served): runs a report's SqlDataSource against PostgreSQL with
// Npgsql, binding the data source's parameters (evaluated from the report parameters) as command parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;

namespace Telerik.Reporting.Processing
{
    /// <summary>
    /// Runs a SqlDataSource's select command and returns each row as a case-insensitive column map.
    /// Only providers whose name starts with Npgsql are run here, unlike Telerik Reporting, which
    /// uses any registered ADO.NET provider.
    /// </summary>
    internal static class ReportData
    {
        public static List<IDictionary<string, object>> Fetch(object dataSource, ExpressionContext context)
        {
            var rows = new List<IDictionary<string, object>>();
            if (!(dataSource is SqlDataSource sql) || string.IsNullOrWhiteSpace(sql.SelectCommand)) return rows;
            string provider = sql.ProviderName ?? "";
            if (!provider.StartsWith("Npgsql", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException($"The data provider '{provider}' is not supported; use Npgsql.");
            if (string.IsNullOrEmpty(sql.ConnectionString))
                throw new InvalidOperationException("The report's data source has no connection string.");

            using var connection = new NpgsqlConnection(sql.ConnectionString);
            connection.Open();
            using var command = new NpgsqlCommand(sql.SelectCommand, connection);
            foreach ((string name, string value) in sql.Parameters)
                command.Parameters.AddWithValue(name.TrimStart('@', ':'), context.Evaluate(value, null) ?? DBNull.Value);
            using NpgsqlDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < reader.FieldCount; i++)
                    row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                rows.Add(row);
            }
            return rows;
        }
    }
}
