/*
 * Compares strings for equality by en-US rules, with user overrides off and case optionally
 * ignored.
 */
using System;
using System.Globalization;

namespace Telrevex.Util
{
	public class StringUtilities
	{
		public StringUtilities(){}

		public static bool Compare(string str1, string str2, bool ignoreCase)
		{
			return String.Compare(str1, str2, ignoreCase,
				new CultureInfo("en-US", false)) == 0;
		}
	}
}
