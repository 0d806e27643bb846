/*
 * Turns raw column values into model values, with fallbacks for NULL, and turns nullable model
 * values into integers for storage. Every conversion uses the invariant culture, so stored text
 * parses the same whatever the device's locale.
 */
using System;
using System.Globalization;

namespace Sage.BelviVan.VelbeLix.BDL.Data
{
	/// <summary>
	/// Reads column values that may be DBNull, and turns model values into column values.
	/// </summary>
	public static class DataAccessHelper
	{
		/// <summary>
		/// This is the same pattern ParameterizedSqlBuilder writes DateTime values with, so those
		/// values parse on the exact attempt below.
		/// </summary>
		private const string FormatDateTime = "yyyy-MM-dd HH:mm:ss";

		public static string CheckDbNullString(this object value)
		{
			return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static int CheckDbNullInt(this object value)
		{
			// An empty string also gives 0, since Convert.ToInt32 would throw on it.
			return value == null || value == DBNull.Value || string.Empty.Equals(value) ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public static decimal CheckDbNullDecimal(this object value)
		{
			return value == null || value == DBNull.Value || string.Empty.Equals(value) ? 0m : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
		}

		public static bool CheckDbNullBool(this object value)
		{
			return CheckDbNullableBool(value) ?? false;
		}

		public static bool? CheckDbNullableBool(object value)
		{
			if (value == null || value == DBNull.Value || string.Empty.Equals(value))
				return null;
			bool flag;
			// The text true or false parses directly; otherwise any nonzero number is true, e.g. 1
			// gives true and 0 gives false.
			return bool.TryParse(value.ToString(), out flag) ? flag : Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
		}

		public static DateTime? CheckDbNullDateTime(object value)
		{
			DateTime date;
			if (value == null || value == DBNull.Value)
				return null;
			if (value is DateTime)
				return (DateTime)value;
			// A value that neither parse accepts yields null rather than an exception.
			return DateTime.TryParseExact(value.ToString(), FormatDateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
				|| DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
		}

		public static int GetBoolean(bool? value)
		{
			return value == true ? 1 : 0;
		}

		public static int GetZeroOrInteger(int? value)
		{
			return value ?? 0;
		}
	}
}
