using System;
using System.Xml;

using Pelvobex;

namespace Pelvobex
{
	/// <summary>
	/// This class provides additional methods for the XmlElement class.
	/// </summary>
	public static class XmlElementExtensions
	{
        #region PelvobexXmlElement Methods

		/// <summary>
		/// Gets an attribute value that represents a boolean value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>
		/// The boolean value of the attribute.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// name is a null reference.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The attribute has an invalid boolean format.
		/// </exception>
		public static bool GetBoolAttribute(this XmlElement element, string name)
		{
			// A missing attribute comes back from GetAttribute as an empty string, so ToBool
			// throws ArgumentException for it.
			return PelvobexBase.ToBool(element.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a boolean value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The boolean value of the attribute.
		/// <para/>
		/// defaultValue, if null, number range, invalid value or any other errors is encountered
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static bool GetBoolAttribute(this XmlElement element, string name, bool defaultValue)
		{
			bool bResult = defaultValue;

			// A null element or name returns the default without throwing. Text that is not a
			// recognised yes/no value also falls back to the default.
			if (null != element)
			{
				try
				{
					if (!string.IsNullOrEmpty(name))
					{
						string sValue = element.GetAttribute(name);

						if (!string.IsNullOrEmpty(sValue))
							bResult = PelvobexBase.ToBool(sValue);
					}
				}
				catch (ConversionException) //conversion error
				{

				}
			}

			return bResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a byte value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>
		/// The byte value of the attribute.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// name is a null reference.
		/// </exception>
		/// <exception cref="FormatException">
		/// The attribute has an invalid byte format.
		/// </exception>
		/// <exception cref="OverflowException">
		/// The attribute value overflowed.
		/// </exception>
		public static byte GetByteAttribute(this XmlElement element, string name)
		{
            // This uses the current culture, unlike the PelvobexBase converters. A missing attribute
            // gives an empty string and therefore a FormatException.
            return byte.Parse(element.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a byte value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The byte value of the attribute.
		/// <para/>
		/// defaultValue, if null, number range, invalid value or any other errors is encountered
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static byte GetByteAttribute(this XmlElement element, string name, byte defaultValue)
		{
			byte bResult = defaultValue;

			// All parse failures return the default. Values above 255, such as "300", overflow and
			// are caught.
			if (null != element)
			{
				try
				{
					if (!string.IsNullOrEmpty(name))
					{
						string sValue = element.GetAttribute(name);

						if (!string.IsNullOrEmpty(sValue))
							bResult = byte.Parse(sValue);
					}
				}
				catch (ArgumentNullException) //handle argument error
				{

				}
				catch (FormatException) //handle format error
				{

				}
				catch (OverflowException) //handle overflow error
				{

				}
			}

			return bResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a double value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>
		/// The double value of the attribute.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// name is a null reference.
		/// </exception>
		/// <exception cref="FormatException">
		/// The attribute has an invalid double format.
		/// </exception>
		/// <exception cref="OverflowException">
		/// The attribute value overflowed.
		/// </exception>
		public static double GetDoubleAttribute(this XmlElement element, string name)
		{
			// Parses with the current culture, so "1.5" may fail or be read differently on
			// machines that use a comma as the decimal mark.
			return double.Parse(element.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a double value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The double value of the attribute.
		/// <para/>
		/// defaultValue, if null, number range, invalid value or any other errors is encountered
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static double GetDoubleAttribute(this XmlElement element, string name, double defaultValue)
		{
			double dbResult = defaultValue;

			// There is no null-element check here. A null element throws NullReferenceException,
			// which these catches do not handle.
			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = element.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						dbResult = double.Parse(sValue);
				}
			}
			catch (ArgumentNullException) //handle argument error
			{

			}
			catch (FormatException) //handle format error
			{

			}
			catch (OverflowException) //handle overflow error
			{

			}

			return dbResult;
		}

		/// <summary>
		/// Gets an attribute value that represents an enumeration value.
		/// </summary>
		/// <typeparam name="T">An enumeration type.</typeparam>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>
		/// An enumeration value of the attribute.
		/// </returns>
		/// <exception cref="ConversionException">the attribute is missing or empty.</exception>
		/// <exception cref="ArgumentNullException">name is a null reference.</exception>
		/// <exception cref="ConversionException">
		/// The attribute is not valid for the given enumeration type.
		/// </exception>
		public static T GetEnumAttribute<T>(this XmlElement element, string name)
		{
			string strValue = element.GetAttribute(name);

			// A missing attribute is reported as a ConversionException before ToEnum is called, so
			// it never appears as an ArgumentException.
			if (string.IsNullOrEmpty(strValue))
				throw new ConversionException("Null/Empty attribute name.");

			return PelvobexBase.ToEnum<T>(strValue);
		}

		/// <summary>
		/// Gets an attribute value that represents an enumeration value.
		/// </summary>
		/// <typeparam name="T">An enumeration type.</typeparam>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// An enumeration value of the attribute.
		/// <para/>
		/// defaultValue, if null, number range, invalid value or any other errors is encountered
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static T GetEnumAttribute<T>(this XmlElement element, string name, T defaultValue)
		{
			T tResult = defaultValue;

			// There is no null-element check here. A null element throws NullReferenceException,
			// which these catches do not handle.
			try
			{
                if (!string.IsNullOrEmpty(name))
				{
					string sValue = element.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						tResult = PelvobexBase.ToEnum<T>(sValue);
				}
			}
			catch (ArgumentException) //handle format error
			{

			}
			catch (ConversionException) //handle conversion error
			{

			}

			return tResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a float value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>
		/// The float value of the attribute.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// name is a null reference.
		/// </exception>
		/// <exception cref="FormatException">
		/// The attribute has an invalid float format.
		/// </exception>
		/// <exception cref="OverflowException">
		/// The attribute value overflowed.
		/// </exception>
		public static float GetFloatAttribute(this XmlElement element, string name)
		{
            // Parses with the current culture, like GetDoubleAttribute.
            return float.Parse(element.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a float value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The float value of the attribute.
		/// <para/>
		/// defaultValue, if null, number range, invalid value or any other errors is encountered
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static float GetFloatAttribute(this XmlElement element, string name, float defaultValue)
		{
			float fResult = defaultValue;

			// There is no null-element check here. A null element throws NullReferenceException,
			// which these catches do not handle.
			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = element.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						fResult = float.Parse(sValue);
				}
			}
			catch (ArgumentNullException) //handle argument error
			{

			}
			catch (FormatException) //handle format error
			{

			}
			catch (OverflowException) //handle overflow error
			{

			}

			return fResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a 16-bit integer value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>
		/// The integer value of the attribute.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// name is a null reference.
		/// </exception>
		/// <exception cref="ConversionException">
		/// The attribute has an invalid 16-bit integer format or the value overflowed.
		/// </exception>
		public static short GetInt16Attribute(this XmlElement element, string name)
		{
            // A missing attribute gives an empty string, and ToInt16 reports that as a
            // ConversionException rather than ArgumentNullException.
            return PelvobexBase.ToInt16(element.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a 16-bit integer value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The integer value of the attribute.
		/// <para/>
		/// defaultValue, if null, number range, invalid value or any other errors is encountered
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static short GetInt16Attribute(this XmlElement element, string name, short defaultValue)
		{
			short sResult = defaultValue;

			// Only ConversionException is caught, which covers both overflow and bad format from
			// ToInt16. A null element still throws.
			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = element.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						sResult = PelvobexBase.ToInt16(sValue);
				}
			}
			catch (ConversionException) //conversion error
			{

			}

			return sResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a 32-bit integer value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>
		/// The integer value of the attribute.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// name is a null reference.
		/// </exception>
		/// <exception cref="ConversionException">
		/// The attribute has an invalid 32-bit integer format or the value overflowed.
		/// </exception>
		public static int GetInt32Attribute(this XmlElement element, string name)
		{
            return PelvobexBase.ToInt32(element.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a 32-bit integer value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The integer value of the attribute.
		/// <para/>
		/// defaultValue, if null, number range, invalid value or any other errors is encountered
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static int GetInt32Attribute(this XmlElement element, string name, int defaultValue)
		{
			int nResult = defaultValue;

			// Same handling as the 16-bit overload, over the 32-bit range.
			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = element.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						nResult = PelvobexBase.ToInt32(sValue);
				}
			}
			catch (ConversionException) //conversion error
			{

			}

			return nResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a 64-bit integer value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>
		/// The integer value of the attribute.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// name is a null reference.
		/// </exception>
		/// <exception cref="ConversionException">
		/// The attribute has an invalid 64-bit integer format or the value overflowed.
		/// </exception>
		public static long GetInt64Attribute(this XmlElement element, string name)
		{
            return PelvobexBase.ToInt64(element.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a 64-bit integer value.
		/// </summary>
		/// <param name="element">This XmlElement.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The integer value of the attribute.
		/// <para/>
		/// defaultValue, if null, number range, invalid value or any other errors is encountered
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static long GetInt64Attribute(this XmlElement element, string name, long defaultValue)
		{
			long nResult = defaultValue;

			// Same handling as the 16-bit overload, over the 64-bit range.
			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = element.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						nResult = PelvobexBase.ToInt64(sValue);
				}
			}
			catch (ConversionException) //conversion error
			{

			}

			return nResult;
		}
		#endregion //PelvobexXmlElement Methods
	}
}
