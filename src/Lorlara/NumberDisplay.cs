using System;
using System.Globalization;

namespace Lorlara
{
    /// <summary>
    /// Short texts for numbers and times shown on screen.
    /// </summary>
    public static class NumberDisplay
    {
        private static readonly string[] suffixes = { "K", "M", "B", "T" };

        /// <summary>
        /// Whole numbers below 1000, then one decimal up to 99.9 of a unit, e.g. 950, 1.2K, 34.5M,
        /// 560B. Values are cut, not rounded, so 999,999 reads 999K.
        /// </summary>
        public static string GetDisplay(float value)
        {
            double abs = Math.Abs((double)value);
            if (abs < 1000)
            {
                return ((long)value).ToString(CultureInfo.InvariantCulture);
            }

            int unit = -1;
            while (abs >= 1000 && unit < suffixes.Length - 1)
            {
                abs /= 1000;
                unit++;
            }

            string number = abs >= 100 ? Math.Floor(abs).ToString(CultureInfo.InvariantCulture) : (Math.Floor(abs * 10) / 10).ToString("0.#", CultureInfo.InvariantCulture);
            return (value < 0 ? "-" : string.Empty) + number + suffixes[unit];
        }

        /// <summary>
        /// e.g. "1h 05m", "3m 20s", "45s". Without seconds: "1h 05m", "3m", "0m".
        /// </summary>
        public static string GetTimeFormat(float seconds, bool showSeconds)
        {
            long total = seconds > 0 ? (long)seconds : 0;
            long h = total / 3600;
            long m = total % 3600 / 60;
            long s = total % 60;

            if (h > 0)
            {
                return h + "h " + m.ToString("00") + "m";
            }
            if (!showSeconds)
            {
                return m + "m";
            }
            if (m > 0)
            {
                return m + "m " + s.ToString("00") + "s";
            }
            return s + "s";
        }
    }
}
