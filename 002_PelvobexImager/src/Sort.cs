/*
 * SortString orders the names with Compare, which splits each name into runs of digits, ASCII
 * letters and other characters and compares the two run lists pair by pair. The first unequal pair
 * decides the order. If one list runs out first, the name with fewer runs sorts first. Month gives
 * a run's calendar index for the month test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pelvobex.Imager
{
    /// <summary>
    /// Orders file names as a reader would: runs of digits by value, month names (full or from
    /// three letters, e.g. "Jan", "Sept") by calendar order, other text ignoring case.
    /// </summary>
    internal static class Sort
    {
        static readonly string[] months = { "january", "february", "march", "april", "may", "june", "july",
            "august", "september", "october", "november", "december" };

        internal static string[] SortString(string[] names)
        {
            return names.OrderBy(n => n, Comparer<string>.Create(Compare)).ToArray();
        }

        static int Compare(string a, string b)
        {
            MatchCollection x = Regex.Matches(a, @"\d+|[A-Za-z]+|[^\dA-Za-z]+");
            MatchCollection y = Regex.Matches(b, @"\d+|[A-Za-z]+|[^\dA-Za-z]+");
            for (int i = 0; i < x.Count && i < y.Count; i++)
            {
                string p = x[i].Value, q = y[i].Value;
                int c;
                if (char.IsDigit(p[0]) && char.IsDigit(q[0]))
                {
                    p = p.TrimStart('0');
                    q = q.TrimStart('0');
                    // Leading zeros are dropped so that the longer digit run is the larger number:
                    // "007" against "12" becomes "7" against "12", length 1 < 2, so 7 sorts first.
                    // Runs of equal length fall back to ordinal digit order.
                    c = p.Length != q.Length ? p.Length - q.Length : string.CompareOrdinal(p, q);
                }
                else if (Month(p) >= 0 && Month(q) >= 0)
                    c = Month(p) - Month(q);
                else
                    c = string.Compare(p, q, StringComparison.OrdinalIgnoreCase);
                if (c != 0)
                    return c;
            }
            return x.Count - y.Count;
        }

        static int Month(string s)
        {
            // Runs shorter than three letters never count as months, so "ma" is compared as text.
            // "Mar" matches march and "Sept" matches september by prefix.
            if (s.Length >= 3)
                for (int i = 0; i < months.Length; i++)
                    if (months[i].StartsWith(s, StringComparison.OrdinalIgnoreCase))
                        return i;
            return -1;
        }
    }
}
