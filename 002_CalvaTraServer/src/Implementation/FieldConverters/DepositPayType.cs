using Newtonsoft.Json;
using NpgsqlTypes;
using System;
using System.Linq;
using System.Text;

namespace CalvaTra.Server.Implementation.FieldConverters
{
	/// <summary>
	/// Turns PayType, into JSON and vice versa
	/// 
	/// PayTypeId is given once by CRAM,
	/// then separated values are given for TransactionId, operator then amount.
	/// Deposit side is:
	/// PayType
	/// TransactionID
	/// Operator
	/// TotalRecieved
	/// </summary>
	class DepositPayType : Interfaces.IFieldConverter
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
		/// Removes leading pay type character
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public string CramToSQL(string value)
		{
			// A blank field is stored as SQL null, not as an empty JSON object.
			if(string.IsNullOrWhiteSpace(value))
			{
				return null;
			}
			//0 = paytype, 1 = transaction, 2 = operator, 3 = amount.
			TenderedDetails detail = new TenderedDetails();

			// The first character is always the pay type; the rest is parsed after it.
			detail.PayTypeId = value.First().ToString();
			value = value.Substring(1);

			//deposit file is processing
			if (value.EndsWith("*"))
			{
				detail.IsDepositTotal = true;
				value = value.TrimEnd('*');
			}

			//paytype requires batching
			if (value.EndsWith("+"))
			{
				detail.IsBatchCreditCards = true;
				value = value.TrimEnd('+');
			}

			// The ETX end marker comes off before splitting on STX for the amount.
			value = value.TrimEnd((char)3);

			string[] parts = value.Split((char)(2));

			if (parts.Count() > 1 && !string.IsNullOrWhiteSpace(parts[1]))
			{
				// The amount is parsed with the current culture and throws on text that is not a
				// number.
				detail.AmountTendered = Convert.ToDecimal(parts[1]);
			}

			// SOH separates the transaction id from the operator; with no SOH, the whole part is
			// the transaction id.
			parts = parts[0].Split((char)(1));

			if (parts.Count() > 1)
			{
				detail.Operator = parts[1];
			}

			detail.TransactionId = parts[0];

			return JsonConvert.SerializeObject(detail).ToString();
		}

		/// <summary>
		/// Converts SQL JSON value to Cram save data
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public string SQLtoCram(string value)
		{
			if(string.IsNullOrWhiteSpace(value))
			{
				return string.Empty;
			}

			TenderedDetails detail = JsonConvert.DeserializeObject<TenderedDetails>(value);

			//Cram expects PayTypes written as: paytype, transaction SOH operator STX amount ETX, then batch and deposit flags.
			StringBuilder builder = new StringBuilder();
			// The order must match the parsing in CramToSQL: SOH, STX and ETX are written even
			// when a value is empty.
			builder.Append(detail.PayTypeId);
			builder.Append(detail.TransactionId);
			builder.Append((char)1);
			builder.Append(detail.Operator);
			builder.Append((char)2);
			// A decimal is written with the current culture, which must match how CramToSQL parses
			// it.
			builder.Append(detail.AmountTendered);
			builder.Append((char)3);

			if (detail.IsBatchCreditCards)
			{
				builder.Append('+');
			}

			if (detail.IsDepositTotal)
			{
				builder.Append('*');
			}

			return builder.ToString();
		}
	}
}
