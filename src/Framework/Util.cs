/*
 * String helpers: a null-or-empty test, null turned into "", and a date formatted as yyyy-MM-dd
 * HH:mm:ss, except DateTime.MinValue, the value of a date never set, which gives "".
 */
using System;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.Util
{
    public class Util
    {
        public static bool IsNullOrEmpty(string text)
        {
            return string.IsNullOrEmpty(text);
        }
    }

    public class XConvert : BLogic
    {
        public string ToString(string text)
        {
            return text ?? "";
        }

        /// <summary>
        /// "" for a date that was never set.
        /// </summary>
        public string ToDateTimeString(DateTime date)
        {
            return date == DateTime.MinValue ? "" : date.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
