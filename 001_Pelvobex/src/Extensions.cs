using System;
using System.Windows.Forms;

namespace Pelvobex
{
    /// <summary>
    /// This class contains extension methods for the <see cref="string"/> class that supports culture-aware formatting
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Determines whether this string instance starts with the specified character.
        /// </summary>
        /// <param name="str">This string.</param>
        /// <param name="character">The character to evaluate.</param>
        /// <returns>
        /// true if value matches the beginning of this string; otherwise, false.
        /// </returns>
        public static bool StartsWith(this string str, char character)
        {
            return StartsWith(str, character, false);
        }

        /// <summary>
        /// Determines whether this string instance starts with the specified character.
        /// </summary>
        /// <param name="str">This string.</param>
        /// <param name="character">The character to evaluate.</param>
        /// <param name="ignoreCase">Matching case flag.</param>
        /// <returns>
        /// true if value matches the beginning of this string; otherwise, false.
        /// </returns>
        public static bool StartsWith(this string str, char character, bool ignoreCase)
        {
            // A null or empty string never starts with anything, so this returns false instead of
            // throwing.
            if ((null == str) || (0 == str.Length))
                return false;

            return Equals(str[0], character, ignoreCase);
        }

        /// <summary>
        /// Determines whether this string instance starts with the specified string.
        /// </summary>
        /// <param name="str">This string.</param>
        /// <param name="value">The string to compare.</param>
        /// <param name="ignoreCase"><b>true</b> for IgnoreCase, otherwise <b>false</b> indicating Matchcase.</param>
        /// <returns><b>true</b> if value matches the beginning of this string; otherwise, <b>false.</b></returns>
        public static bool StartsWith(this string str, string value, bool ignoreCase)
        {
            // A prefix that is empty or longer than the string gives false. Note that
            // String.StartsWith would return true for an empty prefix.
            if (((null == str) || (0 == str.Length)) ||
                ((null == value) || (0 == value.Length)) ||
                (value.Length > str.Length))
            {
                return false;
            }

            // Takes the leading value.Length characters and compares them with the invariant
            // culture. For example, "Report.pdf" with "REP" and ignoreCase set returns true.
            return (str.Substring(0, value.Length).EqualsString(value, ignoreCase));
        }

        /// <summary>
        /// Determines whether the end of this string instance matches the specified character
        /// </summary>
        /// <param name="str">This string.</param>
        /// <param name="character">The character to compare to the character at the end of this string.</param>
        /// <returns>true if the character parameter matches the end of this string; otherwise, false.</returns>
        public static bool EndsWith(this string str, char character)
        {
            // This guard repeats the one in the three-argument overload, so the result is the same
            // either way.
            if ((null == str) || (0 == str.Length))
                return false;

            return EndsWith(str, character, false);
        }

        /// <summary>
        /// Determines whether the end of this string instance matches the specified character
        /// </summary>
        /// <param name="str">This string.</param>
        /// <param name="character">The character to compare to the character at the end of this string.</param>
        /// <param name="ignoreCase">For matching case condition.</param>
        /// <returns>true if the character parameter matches the end of this string; otherwise, false.</returns>
        public static bool EndsWith(this string str, char character, bool ignoreCase)
        {
            if ((null == str) || (0 == str.Length))
                return false;

            return Equals(str[str.Length - 1], character, ignoreCase);
        }

        /// <summary>
        /// Determines whether the end of this instance matches the specified string. 
        /// </summary>
        /// <param name="str">This string.</param>
        /// <param name="value">The string to compare to the substring at the end of this string.</param>
        /// <param name="ignoreCase"><b>true</b> for IgnoreCase, otherwise <b>false</b> indicating Matchcase.</param>
        /// <returns><b>true</b> if the <paramref name="value"/> string matches the end of this
        /// string; otherwise, <b>false.</b></returns>
        public static bool EndsWith(this string str, string value, bool ignoreCase)
        {
            // An empty suffix gives false here, unlike String.EndsWith.
            if (((null == str) || (0 == str.Length)) ||
                ((null == value) || (0 == value.Length)) ||
                (value.Length > str.Length))
            {
                return false;
            }

            // Takes the last value.Length characters. For example, "scan.TIF" with ".tif" and
            // ignoreCase set compares "TIF" and returns true.
            return (str.Substring(str.Length - value.Length).EqualsString(value, ignoreCase));
        }

        /// <summary>
        /// Determines how two string compares.
        /// </summary>
        /// <param name="str">The first string to compare.</param>
        /// <param name="value">The second string to compare.</param>
        /// <param name="ignoreCase">If true, performs a case-insensitive comparison.</param>
        /// <returns>
        /// true if the two strings are the same, otherwise false.
        /// </returns>
        public static bool EqualsString(this string str, string value, bool ignoreCase)
        {
            // Null is allowed on either side. Two nulls compare as equal, and null against any
            // string does not.
            return string.Compare(str, value, ignoreCase, PelvobexBase.Culture) == 0;
        }

        /// <summary>
        /// Splits a string into a maximum number of substrings based on the characters in an array and
        /// returns the substrings in an array. You can specify the maximum number of substrings to return.
        /// </summary>
        /// <param name="str">This string.</param>
        /// <param name="character">The character to use as the delimiter.</param>
        /// <param name="count">The maximum number of substrings to return.</param>
        /// <returns>
        /// An array whose elements contain the substrings from this instance that are delimited by separator characters.
        /// </returns>
        /// <remarks><paramref name="count"/> cannot be less than 0.</remarks>
        public static string[] Split(this string str, char character, int count)
        {
            // Asking for count 0 returns an empty array, and a negative count throws
            // ArgumentOutOfRangeException.
            return str.Split(new char[] { character }, count);
        }

        /// <summary>
        /// Formats this string with the given values in the library culture.
        /// </summary>
        /// <param name="format">This format string.</param>
        /// <param name="args">The values to format.</param>
        /// <returns>The formatted string.</returns>
        public static string Format(this string format, params object[] args)
        {
            return PelvobexBase.Format(format, args);
        }

        /// <summary>
        /// Compares two characters and determines if they are the same.
        /// </summary>
        /// <param name="characterA">The first character to compare.</param>
        /// <param name="characterB">The second character to compare.</param>
        /// <returns>
        /// true if the two characters are the same, otherwise false.
        /// </returns>
        public static bool Equals(char characterA, char characterB)
        {
            return Equals(characterA, characterB, false);
        }

        /// <summary>
        /// Compares two characters and determines if they are the same.
        /// </summary>
        /// <param name="characterA">The first character to compare.</param>
        /// <param name="characterB">The second character to compare.</param>
        /// <param name="ignoreCase">if true perform a case-insensitive compare,
        /// otherwise performs a case-sensitive compare.</param>
        /// <returns>
        /// true if the two characters are the same, otherwise false.
        /// </returns>
        public static bool Equals(char characterA, char characterB, bool ignoreCase)
        {
            // Invariant lowering keeps the result the same whatever the current culture is.
            return ignoreCase ? char.ToLowerInvariant(characterA) ==  char.ToLowerInvariant(characterB) : characterA == characterB;
        }
    }
}
