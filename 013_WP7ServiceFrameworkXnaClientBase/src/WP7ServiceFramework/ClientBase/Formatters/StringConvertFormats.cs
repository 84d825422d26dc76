/*
 * Supplies a fixed date-time pattern and turns values into strings using the invariant culture.
 */
using System;
using System.Globalization;

namespace WP7ServiceFramework.ClientBase.Formatters {
	public class StringConvertFormats {
		public static string DateTimeFormat {
			get { return "yyyy-MM-dd HH:mm:ss"; }
		}

		public static string ConvertToStringCultureInvariant(object obj) {
			// Null input yields an empty string.
			if (obj == null)
				return String.Empty;
			return Convert.ToString(obj, CultureInfo.InvariantCulture);
		}
	}
}
