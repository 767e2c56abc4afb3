/*
 * Extension methods that append formatted text to a StringBuilder and end it with one or more line
 * breaks, returning the same builder so calls can be chained. Every method tests the builder for
 * null first and, when it is null, appends nothing and returns null instead of throwing. The
 * AppendLine overloads format through AppendFormat and add a single break. The AppendLines
 * overloads write their text first and then pass the count to the two-argument AppendLines, which
 * does the looping.
 */
using System;
using System.Text;

namespace Pelvobex
{
    public static class StringBuilderExtensions
    {
        #region AppendLine

        /// <summary>
        /// When format arguments are given, these overloads are chosen over StringBuilder's own
        /// AppendLine(string). Verifier's license report calls the two-argument form with "{0, -14}
        /// : {1}", so "License Type" is padded with two spaces to 14 characters before " : ".
        /// </summary>
        public static StringBuilder AppendLine(this StringBuilder buffer, string format, object arg0)
        {
            if (buffer != null)
            {
                buffer.AppendFormat(format, arg0);
                buffer.AppendLine();
            }

            return buffer;
        }

        public static StringBuilder AppendLine(this StringBuilder buffer, string format, object arg0, object arg1)
        {
            if (buffer != null)
            {
                buffer.AppendFormat(format, arg0, arg1);
                buffer.AppendLine();
            }

            return buffer;
        }

        public static StringBuilder AppendLine(this StringBuilder buffer, string format, object arg0, object arg1, object arg2)
        {
            if (buffer != null)
            {
                buffer.AppendFormat(format, arg0, arg1, arg2);
                buffer.AppendLine();
            }

            return buffer;
        }

        public static StringBuilder AppendLine(this StringBuilder buffer, string format, params object[] args)
        {
            if (buffer != null)
            {
                buffer.AppendFormat(format, args);
                buffer.AppendLine();
            }

            return buffer;
        }

        /// <summary>
        /// The provider controls how the arguments are formatted, for example number and date
        /// separators, instead of the current culture.
        /// </summary>
        public static StringBuilder AppendLine(this StringBuilder buffer, IFormatProvider provider, string format, params object[] args)
        {
            if (buffer != null)
            {
                buffer.AppendFormat(provider, format, args);
                buffer.AppendLine();
            }

            return buffer;
        }

        #endregion AppendLine

        #region AppendLines

        /// <summary>
        /// A count of zero or less skips the loop and leaves the builder unchanged; a count of 3
        /// appends three line breaks.
        /// </summary>
        public static StringBuilder AppendLines(this StringBuilder buffer, int count)
        {
            if (buffer != null)
                for (int i = 0; i < count; i++)
                    buffer.AppendLine();

            return buffer;
        }

        public static StringBuilder AppendLines(this StringBuilder buffer, int count, string value)
        {
            // A null or empty value appends only the line breaks.
            if (buffer != null)
                if (!string.IsNullOrEmpty(value))
                    buffer.Append(value);

            return AppendLines(buffer, count);
        }

        /// <summary>
        /// No separator is written between the text and the breaks, so count 2 with "{0}" and 5
        /// gives "5" followed by two line breaks.
        /// </summary>
        public static StringBuilder AppendLines(this StringBuilder buffer, int count, string format, object arg0)
        {
            if (buffer == null)
                return buffer;

            buffer.AppendFormat(format, arg0);

            return AppendLines(buffer, count);
        }

        public static StringBuilder AppendLines(this StringBuilder buffer, int count, string format, object arg0, object arg1, object arg2)
        {
            if (buffer == null)
                return buffer;

            buffer.AppendFormat(format, arg0, arg1, arg2);

            return AppendLines(buffer, count);
        }

        public static StringBuilder AppendLines(this StringBuilder buffer, int count, string format, params object[] args)
        {
            if (buffer == null)
                return buffer;

            buffer.AppendFormat(format, args);

            return AppendLines(buffer, count);
        }

        public static StringBuilder AppendLines(this StringBuilder buffer, int count, IFormatProvider provider, string format, params object[] args)
        {
            if (buffer == null)
                return buffer;

            buffer.AppendFormat(provider, format, args);

            return AppendLines(buffer, count);
        }

        #endregion AppendLines
    }
}
