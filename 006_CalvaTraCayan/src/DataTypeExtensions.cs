/*
 * Null-safe helpers that take the first or last length characters of a string.
 */
using System;

namespace CalvaTra.Cayan
{
	public static class DataTypeExtensions
	{
		public static string Left(this string str, Int32 length)
		{
			str = str ?? string.Empty;
			return str.Substring(0, Math.Min(length, str.Length));
		}
		
		public static string Right(this string str, Int32 length)
		{
			str = str ?? string.Empty;
			// A length past the end returns the whole string, e.g. Right("ab", 5) gives "ab".
			return (str.Length < length) ? str : str.Substring(str.Length - length, length);
		}
    }
}
