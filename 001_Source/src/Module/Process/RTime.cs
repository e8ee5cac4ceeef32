/*
 * Formats durations as short text such as 1min 5sec, using per-language unit abbreviations chosen
 * by the static language field.
 */
using System;
using System.Collections.Generic;

namespace R.Process
{
    public static class RTime
    {
	    public static string language;
	    public static DateTime time;
	    static Dictionary<string, string[]> timeAbbreviations;

	    static RTime()
	    {
		    language = "EN";
		    timeAbbreviations = new Dictionary<string, string[]>();
		    timeAbbreviations.Add("EN", new string[4] { "day", "hr", "min", "sec" });
		    timeAbbreviations.Add("TR", new string[4] { "gün", "sa", "dk", "sn" });
	    }

	    public static string ToTime(DateTime timeA, DateTime timeB)
	    {
		    return ((timeA - timeB).ToTime());
	    }

	    public static string ToTime(this int seconds)
	    {
		    return (TimeSpan.FromSeconds(seconds).ToTime());
	    }

	    public static string ToTime(this double seconds)
	    {
		    return (TimeSpan.FromSeconds(seconds).ToTime());
	    }

	    /// <summary>
	    /// language is upper-cased and written back, and an unknown code throws. Seconds are
	    /// dropped whenever hours are nonzero, so 3725 seconds gives "1hr 2min " and 65 gives "1min
	    /// 5sec". A zero or negative span yields an empty string, since no component is then
	    /// positive.
	    /// </summary>
	    public static string ToTime(this TimeSpan timeSpan)
	    {
		    language = language.ToUpper();
		    if (timeAbbreviations.ContainsKey(language) == false)
		    {
			    throw new Exception("language not found");
		    }

		    var str = "";
		    var dic = timeAbbreviations[language];

		    if (timeSpan.Days > 0) str = str + timeSpan.Days + dic[0] + " ";
		    if (timeSpan.Hours > 0) str = str + timeSpan.Hours + dic[1] + " ";
		    if (timeSpan.Minutes > 0) str = str + timeSpan.Minutes + dic[2] + " ";
		    if (timeSpan.Seconds > 0 && timeSpan.Hours <= 0) str = str + timeSpan.Seconds + dic[3];

		    return str;
	    }
    }
}
