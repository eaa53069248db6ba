using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Output {
	/// <summary>
	/// Collects changed fields, without duplicates, until GetRecords drains them into records.
	/// </summary>
	internal class FieldBuffer {
		private HashSet<TableField> fields = new HashSet<TableField>();

		public void Add(TableField field) {
			fields.Add(field);
		}

		public void Add(IUserTable table) {
			for (int f = 0; f < table.Count; f++)
				fields.Add((TableField)table[f]);

			foreach (var item in table.Items) {
				for (int f = 0; f < item.Count; f++)
					fields.Add((TableField)item[f]);
			}
		}

		public IEnumerable<IOutputRecord> GetRecords(IDatabase db) {
			if (fields.Count > 0) {
				// The inner ToList fixes the grouping before Clear empties the set; three is the
				// depth for foreign tables.
				var res = fields.GroupBy(t => GetOriginalTable(t.Table)).ToList()
					.Select(g => new OutputRecord(g.Key, g, db, 3)).ToList();
				// Cleared only when records were produced, so each field is sent once per flush.
				fields.Clear();
				return res;
			} else
				return Enumerable.Empty<IOutputRecord>();
		}

		// a table whose id starts with "!" stands for the original record of a modified one;
		// if that original table is still available, the fields are grouped under it
		private static IUserTable GetOriginalTable(IUserTable table) {
			var id = table.Id;

			if (id.StartsWith("!")) {
				var res = table.User.TryGetTable(id.Substring(1));
				if (res != null)
					return res;
			}

			return table;
		}
	}
}
