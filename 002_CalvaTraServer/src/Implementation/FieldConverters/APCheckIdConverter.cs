/*
 * Converts an ID between a compact form and a fixed-width decimal text form for a Text column. The
 * compact form is two leading characters followed by four or six characters read as base-128
 * digits. CramToSQL widens each digit group to zero-padded decimal (four symbols to nine digits,
 * two to five), and SQLtoCram narrows them back, so lengths 6 and 8 map to 11 and 16. An empty ID
 * and the sixteen-character sentinel map to each other.
 */
using System;
using CalvaTra.Server.Interfaces;
using NpgsqlTypes;

namespace CalvaTra.Server.Implementation.FieldConverters
{
    public class APCheckIdConverter : IFieldConverter
    {
        public NpgsqlDbType Type { get { return NpgsqlDbType.Text; } }

        public string CramToSQL(string value)
        {
            if (value.Length == 0)
            {
                return "C000000000000000";
            }

            // A two-character ID becomes the prefix plus nine zeros; SQLtoCram reads that back as
            // the prefix plus four '\0' characters, not as the original two characters.
            if (value.Length == 2)
            {
                return value + "000000000";
            }

            if (value.Length != 6 && value.Length != 8)
            {
                throw new ArgumentException("Id must be 6 or 8 characters long");
            }

            // The first four symbols after the prefix always become nine digits and the optional
            // last two become five, which is why SQLtoCram splits its input at offsets 2 and 11.
            return value.Substring(0, 2) + Base128_To_Base10(value.Substring(2, 4), 9) +
                   (value.Length == 8 ? Base128_To_Base10(value.Substring(6, 2), 5) : string.Empty);
        }

        public string SQLtoCram(string value)
        {
            if (value == "C000000000000000")
            {
                return string.Empty;
            }

            if (value.Length != 11 && value.Length != 16)
            {
                throw new ArgumentException("Id must be 11 or 16 characters long");
            }

            return value.Substring(0, 2) + Base10_To_Base128(value.Substring(2, 9), 4) +
                   (value.Length == 16 ? Base10_To_Base128(value.Substring(11, 5), 2) : string.Empty);
        }

        /// <summary>
        /// Each character's code is one base-128 digit, most significant first: codes 0,0,1,2 give
        /// 1*128+2 = 130, formatted with "D9" as "000000130". Four symbols stay below 128^4 =
        /// 268435456, which fits in nine digits.
        /// </summary>
        private string Base128_To_Base10(string value, int padTo)
        {
            int baseTen = 0;
            foreach (var symbol in value)
            {
                baseTen = baseTen * 128 + symbol;
            }

            return baseTen.ToString(string.Format("D{0}", padTo));
        }

        /// <summary>
        /// Reverses Base128_To_Base10 by repeated division: 130 gives remainder 2 and then quotient
        /// 1, producing characters 1 and 2, which are padded on the left with '\0' to four.
        /// </summary>
        private string Base10_To_Base128(string value, int padTo)
        {
            var baseOneTwentyEight = string.Empty;
            var val = DataConverters.StringToInt64OrZero(value);
            while (val >= 128)
            {
                baseOneTwentyEight = ((char) (val%128)) + baseOneTwentyEight;
                val = val/128;
            }
            
            baseOneTwentyEight = ((char) val) + baseOneTwentyEight;

            return baseOneTwentyEight.PadLeft(padTo, '\0');
        }
    }
}
