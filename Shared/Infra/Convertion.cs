using System;
using System.Globalization;

namespace Shared.Infra
{
	public static class Convertion
	{
		/// <summary>
		/// Reads a meter date-time (yyMMddHHmmss, optionally led by the DST digit); other text is
		/// read in the system culture.
		/// </summary>
		public static DateTime ParseStringToDate(string value)
		{
			string date = UTUtils.SimplifyDateTime(value.Trim()).Replace(" ", "");
			if (date.Length == 13)
			{
				date = date.Substring(1);
			}

			DateTime result;
			if (DateTime.TryParseExact(date, "yyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
			{
				return result;
			}

			return DateTime.Parse(value.Replace(" DST", ""), LocalizationManager.Instance.SystemCulture);
		}
	}
}
