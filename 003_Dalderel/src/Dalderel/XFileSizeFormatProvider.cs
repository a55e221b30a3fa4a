/*
 * Formats a byte count with the "fs" format specifier as a readable size: bytes, KB, MB or GB with
 * two decimals. Other formats and arguments are formatted as usual.
 */
using System;

namespace Dalderel
{
    public class XFileSizeFormatProvider : IFormatProvider, ICustomFormatter
    {
        private static readonly string[] Units = { "bytes", "KB", "MB", "GB" };

        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (format != "fs" || !(arg is long))
                return arg is IFormattable ? ((IFormattable)arg).ToString(format, null) : Convert.ToString(arg);

            double size = (long)arg;
            int unit = 0;
            while (Math.Abs(size) >= 1024 && unit < Units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return unit == 0 ? size + " " + Units[unit] : size.ToString("0.00") + " " + Units[unit];
        }
    }
}
