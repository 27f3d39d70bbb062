using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Communication.Core
{
    /// <summary>
    /// The framing the links and the devices share. A message is one line: the head (an order,
    /// or the device's answer code with 0 for success), then each list of the packet after an RS
    /// character, its fields separated by TAB. A field is a type letter and its value: s string,
    /// i integer, d number, b bool (1/0), t date and time, n no value. Backslash, line breaks, TAB
    /// and RS inside strings are escaped with a backslash.
    /// </summary>
    public static class Frame
    {
        public const char ListSeparator = '\x1E';
        public const char FieldSeparator = '\t';
        public const char End = '\n';
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public static string Encode(string head, IEnumerable<IList<object>> lists)
        {
            var sb = new StringBuilder(head);
            if (lists != null)
            {
                foreach (IList<object> list in lists)
                {
                    sb.Append(ListSeparator);
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0) sb.Append(FieldSeparator);
                        sb.Append(EncodeField(list[i]));
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Splits a line (without its end character) into its head and lists.
        /// </summary>
        public static List<IList<object>> Decode(string line, out string head)
        {
            string[] parts = line.TrimEnd('\r', End).Split(ListSeparator);
            head = parts[0];
            var lists = new List<IList<object>>();
            for (int i = 1; i < parts.Length; i++)
            {
                var list = new List<object>();
                if (parts[i].Length > 0)
                {
                    foreach (string field in parts[i].Split(FieldSeparator))
                        list.Add(DecodeField(field));
                }
                lists.Add(list);
            }
            return lists;
        }

        public static string EncodeField(object value)
        {
            if (value == null || value is DBNull) return "n";
            if (value is bool) return (bool)value ? "b1" : "b0";
            if (value is int || value is long || value is short || value is byte)
                return "i" + Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            if (value is double || value is float || value is decimal)
                return "d" + Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture);
            if (value is DateTime) return "t" + ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            return "s" + Escape(value.ToString());
        }

        public static object DecodeField(string field)
        {
            string value = field.Substring(1);
            switch (field[0])
            {
                case 'b': return value == "1";
                case 'i':
                    long l = long.Parse(value, CultureInfo.InvariantCulture);
                    return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                case 'd': return double.Parse(value, CultureInfo.InvariantCulture);
                case 't': return DateTime.ParseExact(value, DateFormat, CultureInfo.InvariantCulture);
                case 'n': return null;
                case 's': return Unescape(value);
                default: throw new FormatException("Nieznany typ pola: " + field);
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r")
                    .Replace("\t", "\\t").Replace(ListSeparator.ToString(), "\\s");
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length)
                {
                    sb.Append(s[i]);
                    continue;
                }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c == 's' ? ListSeparator : c);
            }
            return sb.ToString();
        }
    }
}
