/*
 * Builds the output form of one user table from three parts: its own field values, the values of
 * its posted counterpart (the table whose id is this table's id prefixed with "!"), and its item
 * rows with trailing empty ones trimmed. One constructor uses only a buffered subset of fields,
 * and the other reads every field. Both constructors finish by loading foreign tables for all the
 * values they collected.
 */
using System.Collections.Generic;
using System.Linq;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Output {
	internal class OutputRecord: IOutputRecord {
		private OutputRecord(IUserTable table) {
			this.Table = table;

			this.IsChanged = table.IsChanged;
			this.IsLoaded = table.IsLoaded;
		}

		/// <summary>
		/// Fields from other tables are left out of Values; FieldBuffer groups the posted table's
		/// fields with this one, so they can be picked out for Posted below.
		/// </summary>
		public OutputRecord(IUserTable table, IEnumerable<TableField> fields, IDatabase db, int depth)
			: this(table) {
			Values = (from f in fields.OfType<UserField>()
					  where f.Table == table
					  select (IOutputValue)new OutputValue(f, db, depth))
						.ToList();

			var postedTable = GetPostedTable(table);

			Posted = postedTable != null ? (from f in fields.OfType<UserField>()
											where f.Table == postedTable
											select (IOutputValue)new OutputValue(f, db, depth))
							.ToList() : null;

			var itemFields = fields.OfType<ItemField>().GroupBy(f => f.Item).ToDictionary(g => g.Key);
			// Each kept item gets only its own buffered fields, or none, at one level less depth.
			Items = GetItems(table.Items)
				.Select(i => new OutputItem(i, itemFields.ContainsKey(i) ? itemFields[i] : Enumerable.Empty<ItemField>(), db, depth - 1))
					.Cast<IOutputItem>()
						.ToList();


			// Must run after Values, Posted and Items are set, because it walks all three.
			LoadForeignTables();
		}

		public OutputRecord(IUserTable table, IDatabase db, int depth)
			: this(table) {
			Values = (from i in Enumerable.Range(0, table.Count)
					  select (IOutputValue)new OutputValue(table[i], db, depth))
						 .ToList();

			Items = (from i in GetItems(table.Items)
					 select (IOutputItem)new OutputItem(i, db, depth - 1))
						.ToList();

			// Null when no posted table exists.
			Posted = GetPosted(db, depth);

			LoadForeignTables();
		}

		#region IOutputRecord Members

		public IUserTable Table { get; private set; }
		public IList<IOutputValue> Values { get; private set; }
		public IList<IOutputItem> Items { get; private set; }
		public bool IsChanged { get; private set; }
		public bool IsLoaded { get; private set; }
		public OutputType Type { get { return OutputType.Record; } }
		public IList<IOutputValue> Posted { get; private set; }

		#endregion

		private IList<IOutputValue> GetHeader(IUserTable table, IDatabase db, int depth) {
			return (from i in Enumerable.Range(0, table.Count)
					select (IOutputValue)new OutputValue(table[i], db, depth))
						.ToList();
		}

		private static IUserTable GetPostedTable(IUserTable table) {
			return table.User.TryGetTable("!" + table.Id);
		}

		private IList<IOutputValue> GetPosted(IDatabase db, int depth) {
			var posted = GetPostedTable(Table);
			if (posted == null)
				return null;

			return GetHeader(posted, db, depth - 1);
		}

		/// <summary>
		/// Example: five items whose last two are empty give Take(3); if all items are empty, or
		/// there are none, the result is an empty sequence.
		/// </summary>
		private IEnumerable<IItemTable> GetItems(IItemCollection collection) {
			int lastNonEmpty = collection.Count - 1;
			// find last non-empty item
			for (lastNonEmpty = collection.Count - 1; lastNonEmpty >= 0; lastNonEmpty--) {
				if (!OutputItem.IsEmpty(collection[lastNonEmpty]))
					break;
			}
			// return all interesting items
			return collection.Take(lastNonEmpty + 1);
		}


		private void LoadForeignTables() {
			foreach (OutputValue value in Values)
				value.LoadForeignTable();

			if (Posted != null)
				foreach (OutputValue value in Posted)
					value.LoadForeignTable();

			foreach (OutputItem item in Items)
				item.LoadForeignTables();
		}
	}
}
