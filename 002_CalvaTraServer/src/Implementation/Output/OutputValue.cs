using System;
using System.Collections.Generic;
using System.Globalization;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Output {
	/// <summary>
	/// One field's value for output; a field that refers to another table's record carries that
	/// record too, loaded while depth lasts and otherwise as a stub that is not loaded.
	/// </summary>
	internal class OutputValue: IOutputValue {
		private readonly IDatabase db;
		private readonly int depth;

		public OutputValue(TableField field, IDatabase db, int depth) {
			Field = field;
			Value = field.Value;
			this.db = db;
			this.depth = depth;
		}

		#region IOutputValue Members

		public TableField Field { get; private set; }
		public object Value { get; private set; }
		public IOutputRecord ForeignTable { get; private set; }

		#endregion

		/// <summary>
		/// Null, an empty string and a numeric zero are empty.
		/// </summary>
		public static bool IsEmpty(TableField field) {
			var value = field.Value;
			if (value == null)
				return true;
			if (value is string s)
				return s.Length == 0;
			if (value is IConvertible c && value.GetType().IsPrimitive || value is decimal)
				return Convert.ToDecimal(value, CultureInfo.InvariantCulture) == 0;
			return false;
		}

		internal void LoadForeignTable() {
			if (db == null || IsEmpty(Field))
				return;

			var table = db.TryGetForeignTable(Field);
			if (table == null)
				return;

			ForeignTable = depth > 0 ? (IOutputRecord)new OutputRecord(table, db, depth - 1) : new NotLoadedRecord(table);
		}

		private class NotLoadedRecord: IOutputRecord {
			public NotLoadedRecord(IUserTable table) {
				Table = table;
			}

			public IUserTable Table { get; private set; }
			public IList<IOutputValue> Values { get { return null; } }
			public IList<IOutputItem> Items { get { return null; } }
			public bool IsChanged { get { return false; } }
			public bool IsLoaded { get { return false; } }
			public IList<IOutputValue> Posted { get { return null; } }
			public OutputType Type { get { return OutputType.Record; } }
		}
	}
}
