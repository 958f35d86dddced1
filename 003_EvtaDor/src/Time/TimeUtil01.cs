/*
 * Formats a DateTime as a stamp of digits with letters between the fields, which holds no
 * character that file names forbid.
 */
using System;

namespace EvtaDor.Time
{
  public class TimeUtil01
  {
    public enum EnumDateTimeFormat { YYYYyMMmDDd_HHhMMmSSs, YYYYyMMmDDd_HHhMMmSSsLLL }

    public enum EnumDateTimeLang { Universal }

    /// <summary>
    /// A path-safe stamp, e.g. "2016y03m15d_13h45m12s"; the LLL form adds milliseconds, "2016y03m15d_13h45m12s045".
    /// </summary>
    public static string DateTimeToString(DateTime dateTime, EnumDateTimeFormat format, EnumDateTimeLang lang)
    {
      // Invariant culture and quoted literals give the same text on every system; HH is 24-hour
      // time, and fff adds three zero-padded millisecond digits.
      string text = dateTime.ToString("yyyy'y'MM'm'dd'd_'HH'h'mm'm'ss's'", System.Globalization.CultureInfo.InvariantCulture);
      if (format == EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL)
        text += dateTime.ToString("fff", System.Globalization.CultureInfo.InvariantCulture);
      return text;
    }
  }
}
