/*
 * Helpers that check whether a file can be opened exclusively and that turn date strings into
 * DateTime values.
 */
using System;
using System.Globalization;
using System.IO;

namespace Shared.Infra
{
	public class UTUtils
	{
		public static bool CheckFileNotInUse(string path)
		{
			bool takeThis = false;
			try
			{
				// Any exception, including a missing file or denied access, leaves the result
				// false, so false does not only mean another process holds the file.
				File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None).Close();
				takeThis = true;
			}
			catch (Exception)
			{ }

			return takeThis;
		}
        
		public static DateTime ParseToDateTime(string value)
		{
			if (value.EndsWith(" DST"))
			{
				value = value.Replace(" DST", "");
			}

			DateTime outValue;
			string[] formats = { "yyMMdd"};
			string simple = SimplifyDateTime(value);
			// A seven-character result has its first character dropped, leaving six digits for the
			// yyMMdd pattern.
			simple = simple.Length == 7 ? simple.Substring(1) : simple; // leading DST digit
			
			// The yyMMdd pattern is tried on the separator-free text, then a general parse on the
			// value with DST removed. If both fail, the constant fallback below is returned.
			if (!DateTime.TryParseExact(simple, formats, LocalizationManager.Instance.SystemCulture, DateTimeStyles.None, out outValue)
				&& !DateTime.TryParse(value, LocalizationManager.Instance.SystemCulture, DateTimeStyles.None, out outValue))
			{
				outValue = new DateTime(1900, 1, 1);
			}
        
            return outValue;
		}

		public static string SimplifyDateTime(string dateTime)
		{
            if (dateTime.EndsWith(" DST"))
            {
                // A DST suffix becomes a leading 1, giving seven characters for a six-digit date.
                dateTime = "1" + dateTime.Replace(" DST", "");
            }
            
            return dateTime.Replace("-", "").Replace("/", "").Replace(":", "");
		}
	}
}
