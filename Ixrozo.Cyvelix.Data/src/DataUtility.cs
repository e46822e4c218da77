using System.Globalization;

namespace Ixrozo.Cyvelix.Data
{
    /// <summary>
    /// Writes values as SQL literals for the statements built as text
    /// </summary>
    public class DataUtility
    {
        /// <summary>
        /// Quoted string with its quotes doubled; null or empty gives NULL
        /// </summary>
        public static string ToStrSql(string value)
        {
            return ToStrSql(value, true);
        }

        /// <summary>
        /// Quoted string with its quotes doubled; null gives NULL, and so does an empty string when
        /// emptyAsNull is true (a parameter value may be stored empty)
        /// </summary>
        public static string ToStrSql(string value, bool emptyAsNull)
        {
            if (value == null || (emptyAsNull && value.Length == 0))
            {
                return "NULL";
            }
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Number, or NULL without a value
        /// </summary>
        public static string ToStrSql(int? value)
        {
            if (!value.HasValue)
            {
                return "NULL";
            }
            return value.Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
