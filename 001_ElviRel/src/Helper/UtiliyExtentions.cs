/*
 * Small extension helpers used across the service: blank and null checks for strings, objects,
 * data tables and lists, an exception message formatter, a fixed character replacement on text,
 * and a label lookup for frequency types.
 */
using ElviRel.Models;
using System;
using System.Collections;
using System.Data;

namespace ElviRel.Helper
{
    public static class UtiliyExtentions
    {
        public static bool isAssigned(this string tmp)
        {
            // Null, empty and whitespace-only strings all count as unassigned, so "  " gives
            // false.
            if (tmp == null || tmp == string.Empty || tmp.Trim().Length == 0)
                return false;
            return true;
        }

        public static bool isAssigned(this object tmp)
        {
            // DBNull also counts as unassigned, so a database null read into an object is treated
            // like null.
            if (tmp == null || tmp is DBNull)
                return false;
            return true;
        }

        public static bool HasItems(this System.Data.DataTable dt)
        {
            return dt.isAssigned() && dt.Rows.Count > 0;
        }

        public static bool isNotAssigned(this string tmp)
        {
            if (tmp == null || tmp == string.Empty || tmp.Trim().Length == 0)
                return true;
            return false;
        }

        public static bool isNotAssigned(this object tmp)
        {
            if (tmp == null || tmp is DBNull)
                return true;
            return false;
        }

        public static string GetError(this Exception ex, bool includeSource = true, bool includeInner = false)
        {
            // The inner exception is added only when requested and present: GetError(ex, true,
            // true) with inner message "x" gives "msg | src | x | innerSrc".
            return ex.Message + (includeSource ? " | " + ex.Source : "")
                + (includeInner && ex.InnerException.isAssigned() ? " | " + ex.InnerException.Message + " | " + ex.InnerException.Source : "");
        }

        public static bool HasItems(this IList list)
        {
            if (list.isAssigned() && list.Count > 0)
                return true;

            return false;
        }

        public static string ConvertToTr(this string txt)
        {
            // Each Replace returns a new string, so the chained calls apply one fixed character
            // pair after another; a null txt throws NullReferenceException.
            return txt.Replace('Ð', 'Ğ').Replace('Þ', 'Ş').Replace('Ý', 'İ').Replace('ð', 'ğ').Replace('ü', 'ü').Replace('þ', 'ş').Replace('ý', 'ı');
        }

        public static string FrequencyTypeToStr(FrequencyType pFrequencyType)
        {
            switch (pFrequencyType)
            {
                case FrequencyType.ftMinutes:
                    return "Dakika";
                case FrequencyType.ftHour:
                    return "Saat";

                case FrequencyType.ftDay:
                    return "Gün";

                // Any value other than the three listed cases gets this default label.
                default:
                    return "Saniye";
            }
        }
    }
}
