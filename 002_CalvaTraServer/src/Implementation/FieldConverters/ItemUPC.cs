using Newtonsoft.Json;
using NpgsqlTypes;

namespace CalvaTra.Server.Implementation.FieldConverters
{
	/// <summary>
	/// Turns item UPC into JSON and vice versa (An array)
	/// </summary>
	class ItemUPCConverter : Interfaces.IFieldConverter
	{
		const char Separator = '\0'; //ascii null character

		/// <summary>
		/// Type of data expected from SQL
		/// </summary>
		public NpgsqlDbType Type
		{
			get { return NpgsqlDbType.Jsonb; }
		}

		/// <summary>
		/// Converts Cram save data to SQL JSON.
		/// the array value is separated with ascii null characters
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public string CramToSQL(string value)
		{
			// A blank field becomes SQL null; otherwise even one barcode becomes a one-element
			// array.
			if (string.IsNullOrWhiteSpace(value))
			{
				return null;
			}
			// Splitting on NUL keeps empty entries, e.g. "A\0\0B" gives ["A","","B"], so joining
			// again restores the same text.
			string[] parts = value.Split((char)Separator);

			return JsonConvert.SerializeObject(parts).ToString();
		}

		/// <summary>
		/// Converts SQL JSONArray UPC to Cram save data.
		/// data is separated with ascii null characters
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public string SQLtoCram(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return string.Empty;
			}

			string[] UPCSplit = JsonConvert.DeserializeObject<string[]>(value);
			
			// Joining with NUL reverses CramToSQL; an empty array gives an empty string.
			return string.Join(Separator.ToString(), UPCSplit);
		}
	}
}
