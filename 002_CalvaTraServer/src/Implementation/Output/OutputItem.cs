/*
 * Turns one item row into a list of output values, one OutputValue per field, passing along the
 * database and the depth.
 */
using System.Collections.Generic;
using System.Linq;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Output {
	internal class OutputItem: IOutputItem {
		/// <summary>
		/// Only the supplied fields become values, in the order they are given.
		/// </summary>
		public OutputItem(IItemTable item, IEnumerable<ItemField> fields, IDatabase db, int depth) {
			Item = item;
			Values = (from f in fields
					  select (IOutputValue)new OutputValue(f, db, depth))
						 .ToList();
		}

		/// <summary>
		/// Covers every field of the item by index.
		/// </summary>
		public OutputItem(IItemTable item, IDatabase db, int depth) {
			Item = item;
			Values = (from i in Enumerable.Range(0, item.Count)
					  select (IOutputValue)new OutputValue(item[i], db, depth))
						 .ToList();
		}

		#region IOutputItem Members

		public IItemTable Item { get; private set; }

		public IList<IOutputValue> Values { get; private set; }

		#endregion

		internal void LoadForeignTables() {
			foreach (OutputValue value in Values)
				value.LoadForeignTable();
		}

		/// <summary>
		/// An item with zero fields counts as empty.
		/// </summary>
		public static bool IsEmpty(IItemTable item) {
			for (int f = 0; f < item.Count; f++) {
				if (!OutputValue.IsEmpty(item[f]))
					return false;
			}

			return true;
		}
	}
}
