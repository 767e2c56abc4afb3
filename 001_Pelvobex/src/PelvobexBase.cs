using System;
using System.Globalization;
using System.Drawing;

using Pelvobex.Properties;

namespace Pelvobex
{
	/// <summary>
	/// Main container class for resources
	/// </summary>
	public static class PelvobexBase
	{
        /// <summary>
        /// Upper bound for file type numbers; 99999 is the largest five-digit value, so a file type
        /// fits in five decimal digits.
        /// </summary>
        public const int MaxFileType = 99999;

        #region Logging support

        /// <summary>
        /// Shared by the whole process and may be null. Nothing here creates it, so callers must
        /// assign PelvobexLogger before relying on logging.
        /// </summary>
        static Logger logger;

        public static Logger PelvobexLogger
        {
            get
            {
                return logger;
            }
            set
            {
                logger = value;
            }
        }

        /// <summary>
        /// Does nothing when no logger was assigned. The reference is kept after Close, so a later
        /// caller can still reach the closed logger.
        /// </summary>
        public static void CloseLogger()
        {
            if (logger != null)
                logger.Close();
        }

        #endregion  //Logging support

        /// <summary>
		/// Gets the culture information to format and parse strings in this library
		/// </summary>
		public static CultureInfo Culture
		{
			get
			{
				// Invariant culture makes parsing and formatting give the same result on every
				// machine. For example, "1,234" parses to 1234 in ToInt32 whatever the user's
				// regional settings are.
				return CultureInfo.InvariantCulture;
			}
		}

        /// <summary>
        /// The image file name
        /// </summary>
        public static string ImageFileColName
        {
            get
            {
                return Resources.DataColumnNameFullPath;
            }
        }

        /// <summary>
        /// The errors column name
        /// </summary>
        public static string ErrorsColName
        {
            get
            {
                return Resources.DataColumnNameErrors;
            }
        }

        /// <summary>
        /// The imaging status
        /// </summary>
        public static string AccStatusColName
        {
            get
            {
                return Resources.DataColumnNameAccDocStatus;
            }
        }

        /// <summary>
		/// Formats a text string with the given parameter values.
		/// </summary>
		/// <param name="specifier">
		/// The format specifier.
		/// </param>
		/// <param name="values">
		/// The values to be substituted.
		/// </param>
		/// <returns>
		/// The formatted string.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// specifier or values is a null reference.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// values is an empty array.
		/// </exception>
		/// <remarks>
		/// This method uses the culture provided by the Culture
		/// property to format string values.
		/// </remarks>
		public static string Format(string specifier, params object[] values)
		{
			// Arguments are checked before formatting, so a bad call fails with an argument
			// exception rather than a FormatException from String.Format.
			if (null == specifier)
				throw new ArgumentNullException("specifier");
			if (null == values)
				throw new ArgumentNullException("values");
			// Calling Format with no values is rejected, even for a specifier that has no
			// placeholders.
			if (values.Length == 0)
				throw new ArgumentException(Resources.InvalidStringParam, "values");
			return String.Format(Culture, specifier, values);
		}

		/// <summary>
		/// Compares two colors and indicates if they are matching.
		/// </summary>
		/// <param name="colorA">The first color in the comparison.</param>
		/// <param name="colorB">The second color in the comparison.</param>
		/// <returns>
		/// Returns true if all the color channels in both colors are the same,
		/// otherwise returns false.
		/// </returns>
		public static bool IsSameColor(Color colorA, Color colorB)
		{
			// Compares channel values only. Two colors with the same ARGB are equal here even when
			// one is a named color, which Color.Equals would treat as different.
			return (colorA.A == colorB.A && 
				colorA.B == colorB.B &&
				colorA.G == colorB.G &&
				colorA.R == colorB.R);
		}

		/// <summary>
		/// Converts the given string to a boolean value.
		/// </summary>
		/// <param name="value">The string to be converted to a boolean.</param>
		/// <returns>
		/// true, if value indicated the boolean value true.
		/// false, if value indicated the boolean value false.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// value is a null reference.
		/// </exception>
		/// <exception cref="ConversionException">
		/// value is not a valid boolean string.
		/// </exception>
		/// <remarks>
		/// The basic justification for this method is that Boolean.Parse() isn't robust enough
		/// when value is neither true nor false.
		/// </remarks>
		public static bool ToBool(string value)
		{
			// Null or empty input throws here, before any matching, rather than producing a
			// ConversionException.
			ValidateString("value", value);
			// "1" and "0" must match exactly, while the words are compared without case. So "TRUE"
			// and "Yes" give true, but " 1" with a space does not match and throws.
			if (value == ("1") || value.EqualsString("true", true) ||
				value.EqualsString("yes", true))
			{
				return true;
			}
			else
			{
				if (value == ("0") || value.EqualsString("false", true) ||
					value.EqualsString("no", true))
				{
					return false;
				}
				else
				{
					throw new ConversionException(Format("Cannot convert '{0}' to a boolean value.", value));
				}
			}
		}

		/// <summary>
		/// Converts the given string to a boolean value.
		/// </summary>
		/// <param name="value">The string to be converted to a boolean.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// true, if value indicated the boolean value true.
		/// false, if value indicated the boolean value false.
		/// <para/>
		/// defaultValue, if null, number range, invalid value or any other errors is encountered
		/// </returns>
		/// <remarks>
		/// The basic justification for this method is that Boolean.Parse() isn't robust enough
		/// when value is neither true nor false.
		/// </remarks>
		public static bool ToBool(string value, bool defaultValue)
		{
			// The default stays in place for null, empty and unrecognised text, so this overload
			// never throws. For example, "maybe" returns defaultValue.
			bool bResult = defaultValue;

			if (!(value == null || (value.Length <= 0)))
			{
				if (value == ("1") || value.EqualsString("true", true) ||
					value.EqualsString("yes", true))
				{
					bResult = true;
				}
				else
				{
					if (value == ("0") || value.EqualsString("false", true) ||
						value.EqualsString("no", true))
					{
						bResult = false;
					}
				}
			}

			return bResult;
		}

		/// <summary>
		/// Converts the given, non-empty, string to the given enumeration
		/// </summary>
		/// <typeparam name="T">An enumeration type</typeparam>
		/// <param name="value">The non-empty string to convert to an enumeration of type T</param>
		/// <returns>An enumeration instance of the required type</returns>
		public static T ToEnum<T>(int value)
		{
			// The number is turned into text so Enum.Parse can match it as a numeric value.
			// Enum.Parse accepts numbers that are not defined members, so 42 becomes (T)42 rather
			// than raising an error.
			return ToEnum<T>(ToString(value), true, false);
		}

		/// <summary>
		/// Converts the given, non-empty, string to the given enumeration
		/// </summary>
		/// <typeparam name="T">An enumeration type</typeparam>
		/// <param name="value">The non-empty string to convert to an enumeration of type T</param>
		/// <returns>An enumeration instance of the required type</returns>
		public static T ToEnum<T>(string value)
		{
			return ToEnum<T>(value, false, false);
		}

		/// <summary>
		/// Converts the given, non-empty, string to the given enumeration
		/// </summary>
		/// <typeparam name="T">An enumeration type</typeparam>
		/// <param name="value">The non-empty string to convert to an enumeration of type T</param>
		/// <param name="ignoreCase">true to ignore case, otherwise false to match precisely for a value in T</param>
		/// <returns>An enumeration instance of the required type</returns>
		public static T ToEnum<T>(string value, bool ignoreCase)
		{
			return ToEnum<T>(value, ignoreCase, false);
		}

		/// <summary>
		/// Converts the given, non-empty, string to the given enumeration
		/// </summary>
		/// <typeparam name="T">An enumeration type</typeparam>
		/// <param name="value">The non-empty string to convert to an enumeration of type T</param>
		/// <param name="useDefault">Returns the default value for that type, if / when an exception arises</param>
		/// <returns>An enumeration instance of the required type</returns>
		public static T ToEnum<T>(int value, bool useDefault)
		{
			// Unlike the int overload above, case is not ignored here. Case makes no difference to
			// digits anyway.
			return ToEnum<T>(ToString(value), false, useDefault);
		}

		/// <summary>
		/// Converts the given, non-empty, string to the given enumeration
		/// </summary>
		/// <typeparam name="T">An enumeration type</typeparam>
		/// <param name="value">The non-empty string to convert to an enumeration of type T</param>
		/// <returns>An enumeration instance of the required type</returns>
		/// <param name="ignoreCase">true to ignore case, otherwise false to match precisely for a value in T</param>
		/// <param name="useDefault">Returns the default value for that type, if / when an exception arises</param>
        /// <exception cref="ConversionException">T is not an enumeration type</exception>
		public static T ToEnum<T>(string value, bool ignoreCase, bool useDefault)
		{
			// This check comes before the useDefault handling, so a non-enum T throws even when
			// useDefault is true.
			if (!typeof(T).IsEnum)
				throw new ConversionException("T is not an enumerable type.");

			// throw the proper exception for a null or an empty string
			if (value == null)
			{
				if (useDefault)
					return default(T);

				// Null and empty are checked separately so each gets its usual exception type when
				// no default is wanted.
				throw new ArgumentNullException("value");
			}

			if (value.Length == 0)
			{
				if (useDefault)
					return default(T);

				throw new ArgumentException(Resources.InvalidStringParam, "value");
			}

			try
			{
				// Enum.Parse accepts comma-separated names for flags and plain numbers, such as
				// "A, B" or "3", and also trims whitespace.
				return (T)Enum.Parse(typeof(T), value, ignoreCase);
			}
			catch (ArgumentException)
			{
				// Only ArgumentException falls back to the default. Any other exception from
				// Enum.Parse still propagates.
				if (useDefault)
					return default(T);

				//This still thows because the input string just doesn't match enumerations in T.
				throw new ConversionException("Not one of the enumeration values");
			}
		}

		/// <summary>
		/// Converts the given string to a 16 bit integer value.
		/// </summary>
		/// <param name="value">
		/// The string to be parsed.
		/// </param>
		/// <returns>
		/// The 16 bit integer value represented by value.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// value is a null reference.
		/// </exception>
		/// <exception cref="ConversionException">
		/// value cannot be converted or the value of the result
		/// is too large or too small to represent an integer value. 
		/// </exception>
		public static short ToInt16(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			try
			{
				// The input is trimmed first, and NumberStyles.Number allows a sign, thousands
				// separators and a decimal point. "1,000" parses to 1000, while "1.5" fails,
				// because integer parsing rejects a fractional part other than zero.
				return Int16.Parse(value.Trim(), NumberStyles.Number, Culture);
			}
			catch (OverflowException e)
			{
				// Overflow and format errors are both wrapped as ConversionException so callers
				// catch one type. The original exception is kept as the inner exception. An empty
				// string ends up here as a FormatException.
				throw new ConversionException(e.Message, e);
			}
			catch (FormatException e)
			{
				throw new ConversionException(e.Message, e);
			}
		}
		/// <summary>
		/// Converts the given string to an integer value.
		/// </summary>
		/// <param name="value">
		/// The string to be parsed.
		/// </param>
		/// <returns>
		/// The integer value represented by value.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// value is a null reference.
		/// </exception>
		/// <exception cref="ConversionException">
		/// value cannot be converted or the value of the result
		/// is too large or too small to represent an integer value. 
		/// </exception>
		public static int ToInt32(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			try
			{
				// Same rules as ToInt16. For example, " -2,147,483,648 " parses to int.MinValue.
				return Int32.Parse(value.Trim(), NumberStyles.Number, Culture);
			}
			catch (OverflowException e)
			{
				throw new ConversionException(e.Message, e);
			}
			catch (FormatException e)
			{
				throw new ConversionException(e.Message, e);
			}
		}

		/// <summary>
		/// Converts the given string to a 64 bit integer value.
		/// </summary>
		/// <param name="value">
		/// The string to be parsed.
		/// </param>
		/// <returns>
		/// The 64 bit integer value represented by value.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// value is a null reference.
		/// </exception>
		/// <exception cref="ConversionException">
		/// value cannot be converted or the value of the result
		/// is too large or too small to represent an integer value. 
		/// </exception>
		public static long ToInt64(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			try
			{
				// Same rules as ToInt16, applied over the 64-bit range.
				return Int64.Parse(value.Trim(), NumberStyles.Number, Culture);
			}
			catch (OverflowException e)
			{
				throw new ConversionException(e.Message, e);
			}
			catch (FormatException e)
			{
				throw new ConversionException(e.Message, e);
			}
		}

		/// <summary>
		/// Converts an input string to lowercase
		/// </summary>
		/// <param name="value">The string to be converted.</param>
		/// <exception cref="ArgumentNullException">
		/// value is a null reference.
		/// </exception>
		/// <returns>A lowercase, culture-aware, string</returns>
		public static string ToLower(string value)
		{
			if (null == value)
				throw new ArgumentNullException("value");
			// With the invariant culture, "I" becomes "i" in every locale, including Turkish.
			return value.ToLower(Culture);
		}

		/// <summary>
		/// Converts an integer to a culture-aware string
		/// </summary>
		/// <param name="value">An integer to convert</param>
		/// <returns>A culture-aware string</returns>
		/// <remarks>
		///		This method uses the same culture-info as the internal
		///	functions for this class, but the code calling this function
		/// doesn't need to import the "System.Globalization".
		/// Otherwise the exact same as int.ToString();
		/// </remarks>
		public static string ToString(int value)
		{
			// Used by ToEnum<T>(int) to produce the numeric text that Enum.Parse reads.
			return value.ToString(Culture);
		}

		/// <summary>
		/// Converts an integer to a culture-aware string
		/// </summary>
		/// <param name="value">An integer to convert</param>
		/// <param name="specifier">The format specifier</param>
		/// <returns>A culture-aware string</returns>
		/// <remarks>
		///		This method uses the same culture-info as the internal
		///	functions for this class, but the code calling this function
		/// doesn't need to import the "System.Globalization".
		/// Otherwise the exact same as int.ToString();
		/// </remarks>
		public static string ToString(int value, string specifier)
		{
			return value.ToString(specifier, Culture);
		}

		/// <summary>
		/// Converts an long to a culture-aware string
		/// </summary>
		/// <param name="value">An long to convert</param>
		/// <returns>A culture-aware string</returns>
		/// <remarks>
		///		This method uses the same culture-info as the internal
		///	functions for this class, but the code calling this function
		/// doesn't need to import the "System.Globalization".
		/// Otherwise the exact same as long.ToString();
		/// </remarks>
		public static string ToString(long value)
		{
			return value.ToString(Culture);
		}

		/// <summary>
		/// Converts an long to a culture-aware string
		/// </summary>
		/// <param name="value">An long to convert</param>
		/// <param name="specifier">The format specifier</param>
		/// <returns>A culture-aware string</returns>
		/// <remarks>
		///		This method uses the same culture-info as the internal
		///	functions for this class, but the code calling this function
		/// doesn't need to import the "System.Globalization".
		/// Otherwise the exact same as long.ToString();
		/// </remarks>
		public static string ToString(long value, string specifier)
		{
			return value.ToString(specifier, Culture);
		}

		/// <summary>
		/// Converts an short to a culture-aware string
		/// </summary>
		/// <param name="value">An short to convert</param>
		/// <returns>A culture-aware string</returns>
		/// <remarks>
		///		This method uses the same culture-info as the internal
		///	functions for this class, but the code calling this function
		/// doesn't need to import the "System.Globalization".
		/// Otherwise the exact same as short.ToString();
		/// </remarks>
		public static string ToString(short value)
		{
			return value.ToString(Culture);
		}

		/// <summary>
		/// Converts an short to a culture-aware string
		/// </summary>
		/// <param name="value">An short to convert</param>
		/// <param name="specifier">The format specifier</param>
		/// <returns>A culture-aware string</returns>
		/// <remarks>
		///		This method uses the same culture-info as the internal
		///	functions for this class, but the code calling this function
		/// doesn't need to import the "System.Globalization".
		/// Otherwise the exact same as short.ToString();
		/// </remarks>
		public static string ToString(short value, string specifier)
		{
			return value.ToString(specifier, Culture);
		}


		/// <summary>
		/// Converts an input string to uppercase
		/// </summary>
		/// <param name="value">The string to be converted.</param>
		/// <exception cref="ArgumentNullException">
		/// value is a null reference.
		/// </exception>
		/// <returns>An uppercase, culture-aware, string</returns>
		public static string ToUpper(string value)
		{
			if (null == value)
				throw new ArgumentNullException("value");

			return value.ToUpper(Culture);
		}

		/// <summary>
		/// Validates a directory parameter.
		/// </summary>
		/// <param name="parameterName">The name of the parameter to validate.</param>
		/// <param name="value">The value of the parameter to validate.</param>
		/// <remarks>
		/// <para>
		/// This methods checks to ensure that a supplied string is not null or empty, and ignores the
		/// 'Directory Exists' check.
		/// </para>
		/// <para>
		/// This method should be called by the constructors of classes to ensure proper instantiation
		/// of the object.
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		/// parameterValue is a null reference.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// parameterValue is an empty string
		/// </exception>
		public static void ValidateDirectory(string parameterName, string value)
		{
			// Existence is not checked, so a path that does not exist still passes.
			ValidateDirectory(parameterName, value, false);
		}

		/// <summary>
		/// Validates a directory parameter.
		/// </summary>
		/// <param name="parameterName">The name of the parameter to validate.</param>
		/// <param name="value">The value of the parameter to validate.</param>
		/// <param name="checkExistence">true to also check that the directory exists.</param>
		public static void ValidateDirectory(string parameterName, string value, bool checkExistence)
		{
			if (value == null)
				throw new ArgumentNullException(parameterName);

			// Only an empty string is rejected. Whitespace-only paths pass.
			if (value.Length == 0)
				throw new ArgumentException(Resources.ErrorDirectoryBlank, parameterName);

			// The existence check runs last, so a null or empty path reports an argument error and
			// never a DirectoryNotFoundException.
			if (checkExistence && !System.IO.Directory.Exists(value))
			{
				string message = Format(Resources.FmtDirectoryNotFound, value);
				throw new System.IO.DirectoryNotFoundException(message);
			}
		}

        /// <summary>
        /// Validates a existing file parameter.
        /// </summary>
        /// <param name="parameterName">The name of the parameter to validate.</param>
        /// <param name="value">The name of the existing file to validate.</param>
        /// <exception cref="System.IO.FileNotFoundException">file does not exist</exception>
		public static void ValidateExistingFile(string parameterName, string value)
		{
			if (value == null)
				throw new ArgumentNullException(parameterName);

			// An empty path fails here with FileNotFoundException, because File.Exists returns
			// false for it.
			if (!System.IO.File.Exists(value))
				throw new System.IO.FileNotFoundException(Resources.ErrorFileNotFound, value);
		}

        /// <summary>
        /// Validates a existing file parameter.
        /// </summary>
        /// <param name="parameterName">The name of the parameter to validate.</param>
        /// <param name="value">The name of the existing file to validate.</param>
        /// <param name="message">An exception description</param>
        /// <exception cref="System.IO.FileNotFoundException">file does not exist</exception>
        public static void ValidateExistingFile(string parameterName, string value, string message)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);

            if (!System.IO.File.Exists(value))
                throw new System.IO.FileNotFoundException(message, value);
        }

		/// <summary>
		/// Validates a string parameter.
		/// </summary>
		/// <param name="parameterName">The name of the parameter to validate.</param>
		/// <param name="value">The value of the parameter to validate.</param>
		/// <remarks>
		/// <para>
		/// This methods checks to ensure that a supplied string is not null or empty.
		/// </para>
		/// <para>
		/// This method should be called by the constructors of classes to ensure proper instantiation
		/// of the object.
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		/// parameterValue is a null reference.
		/// </exception>
		/// <exception cref="ArgumentException">parameterValue is an empty string</exception>
		public static void ValidateString(string parameterName, string value)
		{
			if (value == null)
				throw new ArgumentNullException(parameterName);
			// Whitespace-only strings are accepted. Only zero length is rejected.
			if (value.Length == 0)
				throw new ArgumentException(Resources.ErrorInvalidStringValue, parameterName);
		}

        /// <summary>
        /// Validates a string parameter.
        /// </summary>
        /// <param name="parameterName">The name of the parameter to validate.</param>
        /// <param name="value">The value of the parameter to validate.</param>
        /// <param name="message">An exception description</param>
        /// <remarks>
        /// <para>
        /// This methods checks to ensure that a supplied string is not null or empty.
        /// </para>
        /// <para>
        /// This method should be called by the constructors of classes to ensure proper instantiation
        /// of the object.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// parameterValue is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">parameterValue is an empty string</exception>
        public static void ValidateString(string parameterName, string value, string message)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
            if (value.Length == 0)
                throw new ArgumentException(message, parameterName);
        }

        /// <summary>
        /// Validates a string parameter that contains a file name.
        /// </summary>
        /// <param name="parameterName">The name of the parameter to validate.</param>
        /// <param name="value">The value of the parameter to validate.</param>
        /// <remarks>
        /// <para>
        /// This methods checks to ensure that a supplied string is not null or empty.
        /// </para>
        /// <para>
        /// This method should be called to ensure proper value of the string input from a file name.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// parameterValue is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">parameterValue is an empty string.</exception>
        public static void ValidateFileName(string parameterName, string value)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
            // Only null and empty are rejected. Invalid path characters are not checked.
            if (value.Length == 0)
                throw new ArgumentException(Resources.ErrorBlankFileName, parameterName);
        }
    }
}
