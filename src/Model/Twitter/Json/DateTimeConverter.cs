/*
 * Parses the API's fixed timestamp layout using en-US day and month names; input that does not
 * match throws FormatException.
 */
using System;
using System.Globalization;

namespace WTwitter.Model.Twitter.Json
{
	public static class DateTimeConverter
	{
		public static DateTime StringToDateTime(string source)
		{
			return DateTime.ParseExact(source, "ddd MMM dd HH:mm:ss zzzz yyyy", CultureInfo.GetCultureInfoByIetfLanguageTag("en-us"));
		}
	}
}
