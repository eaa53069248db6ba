/*
 * Gives callers that pass an IUser a set of string helpers: pulling values out of JSON, changing
 * case and formatting, turning loose date input into MM/dd/yyyy, and date arithmetic. Each public
 * method writes its result to a ref string and returns true, or catches the exception, records it
 * for that user in LocalErrorHandler and returns false. Callers read the error with GetError and
 * reset it with ClearError. Two private helpers are shared: StringFormat for typed formatting and
 * DateTimeFromString, whose parse failures throw so the calling method's catch turns them into a
 * false result.
 */
namespace CalvaTra.CramCmds
{
    #region using directives

    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;

    using CalvaTra.ErrorHandler;
    using CalvaTra.Server.Interfaces;

    using Newtonsoft.Json.Linq;

    #endregion using directives

    [Export]
    public class Converters
    {
        /// <summary>
        /// Holds the errors set by the catch blocks below, recorded against the user passed to each
        /// method.
        /// </summary>
        public LocalErrorHandler LocalErrorHandler = new LocalErrorHandler();

        /// <summary>
        /// Resets the recorded error for this user so a later GetError doesn't report an older
        /// failure.
        /// </summary>
        public void ClearError(IUser user) { LocalErrorHandler.ClearLocalError(user); }

        public string GetError(IUser user) { return LocalErrorHandler.GetLocalError(user); }

        /// <summary>
        /// Parses input as a JSON object, selects the value at the key path and optionally formats
        /// it. Input that isn't a JSON object throws inside JObject.Parse and gives false. A path
        /// that matches nothing still returns true, with empty output.
        /// </summary>
        public bool GetTokenFromString(IUser user,
                                       string input,
                                       ref string output,
                                       string key,
                                       string stringFormat = "",
                                       string dataType = "")
        {
            try
            {
                JObject json = JObject.Parse(input);
                if (json != null)
                {
                    JToken token = json.SelectToken(key);
                    // A missing token becomes an empty string instead of null, so callers always
                    // get a string back.
                    output = token?.ToString() ?? string.Empty;

                    // Formatting is skipped for empty output, so an absent token is never passed
                    // to StringFormat, where a "date" or "decimal" conversion of an empty string
                    // would throw.
                    if (!string.IsNullOrWhiteSpace(stringFormat) && !string.IsNullOrWhiteSpace(output))
                    {
                        output = StringFormat(output,
                                              stringFormat,
                                              dataType);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LocalErrorHandler.SetLocalError(user,
                                                ex);
                return false;
            }
        }

        /// <summary>
        /// Applies a named conversion, matched case-insensitively. An unknown command copies the
        /// input unchanged. An empty command or input gives empty output and true.
        /// </summary>
        public bool StringConvert(IUser user,
                                  string command,
                                  string input,
                                  ref string output,
                                  string stringFormat = "",
                                  string dataType = "")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(command) || string.IsNullOrWhiteSpace(input))
                {
                    output = string.Empty;
                    return true;
                }

                switch (command.ToLower())
                {
                    case "format":
                        output = StringFormat(input,
                                              stringFormat,
                                              dataType);
                        break;

                    case "toupper":
                        output = input.ToUpper();
                        break;

                    case "tolower":
                        output = input.ToLower();
                        break;

                    case "totitle":
                        // Title-cases with the current thread culture. For example, "hello world"
                        // becomes "Hello World", while an all-caps word such as "NASA" is left as
                        // it is.
                        output = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(input);
                        break;

                    default:
                        output = input;
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                LocalErrorHandler.SetLocalError(user,
                                                ex);
                return false;
            }
        }

        /// <summary>
        /// Parses the stored field value, read with the invariant culture, into a reference date,
        /// then normalizes input through the DateTime overload. That overload has no try block, so
        /// an impossible date it builds (month 13, day 32) throws here, clears input and records
        /// the error.
        /// </summary>
        public bool TryParseDateInput(IUser user,
                                      ref string input,
                                      string fieldContents)
        {
            try
            {
                DateTime fieldContentDate = DateTime.MinValue;
                if (!string.IsNullOrWhiteSpace(fieldContents))
                {
                    // The TryParse result is ignored: on failure fieldContentDate holds
                    // DateTime.MinValue, which the overload treats as "no reference date" and
                    // replaces with today's month and year.
                    DateTime.TryParse(fieldContents, CultureInfo.InvariantCulture, DateTimeStyles.None,
                                      out fieldContentDate);
                }

                if (TryParseDateInput(user,
                                      ref input,
                                      fieldContentDate))
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                input = string.Empty;
                LocalErrorHandler.SetLocalError(user,
                                                ex);
                return false;
            }
        }

        /// <summary>
        /// Rewrites free-form date input in place as MM/dd/yyyy. A missing month or year is filled
        /// from fieldContents, or from today when fieldContents is MinValue. Empty input returns
        /// true untouched. An unrecognized number of digits returns false and leaves input as the
        /// digit string built below.
        /// </summary>
        public bool TryParseDateInput(IUser user,
                                      ref string input,
                                      DateTime fieldContents)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                fieldContents = DateTime.MinValue;
                return true;
            }

            // Default month, padded to two digits, for example 3 becomes "03".
            string fieldMonth = (fieldContents != DateTime.MinValue
                                     ? fieldContents.Month
                                     : DateTime.Now.Month).ToString()
                                                          .PadLeft(2,
                                                                   '0');
            // Default year as plain digits; cases 5 and 6 take its first two characters as the
            // century.
            string fieldYear = (fieldContents != DateTime.MinValue
                                    ? fieldContents.Year
                                    : DateTime.Now.Year).ToString();

            // Splits on runs of non-digits and pads each piece to two digits. For example,
            // "3/7/24" gives "03","07","24", which becomes "030724"; "3-7-2024" becomes
            // "03072024". A leading or trailing separator produces an empty piece, which becomes
            // "00".
            input = string.Concat(Regex.Split(input,
                                              @"\D+")
                                       .Select(s => s.PadLeft(2,
                                                              '0')));

            switch (input.Length)
            {
                // Day only, for example "15" with default month 03 and year 2024 gives "03152024".
                case 2:
                    input = fieldMonth + input + fieldYear;
                    goto case 8;

                // One-digit month followed by a two-digit day, typed without separators, for
                // example "315" becomes "0315" plus the year.
                case 3:
                    input = "0" + input + fieldYear;
                    goto case 8;

                // Month and day, for example "0315" becomes "03152024".
                case 4:
                    input = input + fieldYear;
                    goto case 8;

                // One-digit month, day and two-digit year, for example "31524" becomes "0" + "315"
                // + "20" + "24" = "03152024".
                case 5:
                    input = "0" + input.Substring(0,
                                                  3) + fieldYear.Substring(0,
                                                                           2) + input.Substring(3,
                                                                                                2);
                    goto case 8;

                // Month, day and two-digit year, for example "030724" becomes "0307" + "20" + "24"
                // = "03072024".
                case 6:
                    input = input.Substring(0,
                                            4) + fieldYear.Substring(0,
                                                                     2) + input.Substring(4,
                                                                                          2);
                    goto case 8;

                // One-digit month with a four-digit year, for example "3152024" becomes
                // "03152024".
                case 7:
                    input = "0" + input;
                    goto case 8;

                // Input is now MMddyyyy; the DateTime constructor throws on an impossible month or
                // day, and the result is written with the invariant culture so the slashes don't
                // vary by locale.
                case 8:
                    input = new DateTime(Convert.ToInt32(input.Substring(4,
                                                                         4)),
                                         Convert.ToInt32(input.Substring(0,
                                                                         2)),
                                         Convert.ToInt32(input.Substring(2,
                                                                         2))).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Shifts start forward by the given days, hours, minutes and seconds and formats the
        /// result. Empty start or format gives empty output and true. Parse failures, or a span or
        /// result outside the DateTime range, are recorded and give false.
        /// </summary>
        public bool DateTimeAdd(IUser user,
                                string start,
                                int days,
                                int hours,
                                int minutes,
                                int seconds,
                                ref string output,
                                string stringFormat)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(start) || string.IsNullOrWhiteSpace(stringFormat))
                {
                    output = string.Empty;
                    return true;
                }

                DateTime startTime = DateTimeFromString(start);
                // TimeSpan normalizes overflowing parts, so 30 hours is the same as 1 day and 6
                // hours; negative values move the date backwards.
                var timeSpan = new TimeSpan(days,
                                            hours,
                                            minutes,
                                            seconds);
                startTime = startTime.Add(timeSpan);
                // stringFormat is a composite format such as "{0:yyyy-MM-dd}". A bare "yyyy-MM-dd"
                // has no placeholder and is returned literally.
                output = string.Format(stringFormat,
                                       startTime);
                return true;
            }
            catch (Exception ex)
            {
                LocalErrorHandler.SetLocalError(user,
                                                ex);
                return false;
            }
        }

        /// <summary>
        /// Same contract as DateTimeAdd, but AddMonths clamps to the end of a shorter month, so Jan
        /// 31 plus one month gives the last day of February.
        /// </summary>
        public bool DateTimeAddMonths(IUser user,
                                      string start,
                                      int months,
                                      ref string output,
                                      string stringFormat)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(start) || string.IsNullOrWhiteSpace(stringFormat))
                {
                    output = string.Empty;
                    return true;
                }

                DateTime startTime = DateTimeFromString(start)
                    .AddMonths(months);
                output = string.Format(stringFormat,
                                       startTime);
                return true;
            }
            catch (Exception ex)
            {
                LocalErrorHandler.SetLocalError(user,
                                                ex);
                return false;
            }
        }

        /// <summary>
        /// Same contract as DateTimeAdd; AddYears turns Feb 29 into Feb 28 when the target year is
        /// not a leap year.
        /// </summary>
        public bool DateTimeAddYears(IUser user,
                                     string start,
                                     int years,
                                     ref string output,
                                     string stringFormat)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(start) || string.IsNullOrWhiteSpace(stringFormat))
                {
                    output = string.Empty;
                    return true;
                }

                DateTime startTime = DateTimeFromString(start)
                    .AddYears(years);
                output = string.Format(stringFormat,
                                       startTime);
                return true;
            }
            catch (Exception ex)
            {
                LocalErrorHandler.SetLocalError(user,
                                                ex);
                return false;
            }
        }

        /// <summary>
        /// Mirror of DateTimeAdd, subtracting the span; negative parts move the date forward.
        /// </summary>
        public bool DateTimeSubtract(IUser user,
                                     string start,
                                     int days,
                                     int hours,
                                     int minutes,
                                     int seconds,
                                     ref string output,
                                     string stringFormat)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(start) || string.IsNullOrWhiteSpace(stringFormat))
                {
                    output = string.Empty;
                    return true;
                }

                DateTime startTime = DateTimeFromString(start);
                var timeSpan = new TimeSpan(days,
                                            hours,
                                            minutes,
                                            seconds);
                startTime = startTime.Subtract(timeSpan);
                output = string.Format(stringFormat,
                                       startTime);
                return true;
            }
            catch (Exception ex)
            {
                LocalErrorHandler.SetLocalError(user,
                                                ex);
                return false;
            }
        }

        /// <summary>
        /// Formats the TimeSpan start minus subtrahend. For example, "2024-03-02 12:00" minus
        /// "2024-03-01 10:00" with "{0}" gives "1.02:00:00". A later subtrahend gives a negative
        /// span.
        /// </summary>
        public bool DateTimeSubtract(IUser user,
                                     string start,
                                     string subtrahend,
                                     ref string output,
                                     string stringFormat)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(start)
                    || string.IsNullOrWhiteSpace(subtrahend)
                    || string.IsNullOrWhiteSpace(stringFormat))
                {
                    output = string.Empty;
                    return true;
                }

                DateTime startTime = DateTimeFromString(start);
                DateTime subtrahendTime = DateTimeFromString(subtrahend);
                TimeSpan timeSpan = startTime.Subtract(subtrahendTime);
                output = string.Format(stringFormat,
                                       timeSpan);
                return true;
            }
            catch (Exception ex)
            {
                LocalErrorHandler.SetLocalError(user,
                                                ex);
                return false;
            }
        }

        /// <summary>
        /// Parses with the current culture, unlike the invariant parse in TryParseDateInput. It
        /// throws instead of returning a default, so the public methods' catch blocks report the
        /// bad text to the user.
        /// </summary>
        private static DateTime DateTimeFromString(string start)
        {
            DateTime retVal = default(DateTime);
            if (!DateTime.TryParse(start,
                                   out retVal))
            {
                throw new ArgumentException("Couldn't parse " + start + " as Date");
            }

            return retVal;
        }

        /// <summary>
        /// Without a dataType the raw string is formatted, so numeric or date specifiers have no
        /// effect. "date", "decimal", "float" and "double" (case-insensitive) first convert input
        /// with the current culture. For example, "1234.5" with "decimal" and "{0:N2}" gives
        /// "1,234.50" under en-US. Any other dataType throws.
        /// </summary>
        private static string StringFormat(string input,
                                    string stringFormat,
                                    string dataType)
        {
            string retVal;
            if (string.IsNullOrWhiteSpace(dataType))
                retVal = string.Format(stringFormat,
                                       input) ?? string.Empty;
            else
            {
                switch (dataType.ToLower())
                {
                    case "date":
                        DateTime date = DateTimeFromString(input);
                        retVal = string.Format(stringFormat,
                                               date);
                        break;
                    case "decimal":
                        decimal dec = Convert.ToDecimal(input);
                        retVal = string.Format(stringFormat,
                                               dec);
                        break;
                    case "float":
                    case "double":
                        double dub = Convert.ToDouble(input);
                        retVal = string.Format(stringFormat,
                                               dub);
                        break;

                    default:
                        throw new ArgumentException(dataType + " isn't a valid type");
                }
            }

            return retVal;
        }
    }
}
