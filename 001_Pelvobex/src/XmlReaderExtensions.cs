using System;
using System.Xml;

using Pelvobex;

namespace Pelvobex
{
    /// <summary>
    /// This class provides additional methods for the XmlReader class.
	/// <para/>
	/// The "get" methods that take a default value perform exception handling and default to the given value when an error occurs.
    /// </summary>
	public static class XmlReaderExtensions
	{
        #region PelvobexXmlReader Methods

		/// <summary>
		/// Gets an attribute value that represents a boolean value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>The boolean value of the attribute.</returns>
		/// <exception cref="ArgumentNullException">name is a null reference.</exception>
		/// <exception cref="ArgumentException">The attribute cannot be converted to a boolean.</exception>
		public static bool GetBoolAttribute(this XmlReader reader, string name)
		{
			// XmlReader.GetAttribute returns null for a missing attribute, so ToBool throws
			// ArgumentNullException here, unlike the XmlElement version.
			return PelvobexBase.ToBool(reader.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a boolean value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The boolean value of the attribute, <br/>
		/// or defaultValue if an error occurs.
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static bool GetBoolAttribute(this XmlReader reader, string name, bool defaultValue)
		{
			bool bResult = defaultValue;

			// A null reader is not caught. Only unrecognised text falls back to the default.
			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = reader.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						bResult = PelvobexBase.ToBool(sValue);
				}
			}
			catch (ConversionException) //conversion error
			{

			}

			return bResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a byte value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>The byte value of the attribute.</returns>
		/// <exception cref="ArgumentNullException">name is a null reference.</exception>
		/// <exception cref="FormatException">The attribute cannot be converted to a byte.</exception>
		/// <exception cref="OverflowException">The resulting byte is too large.</exception>
		public static byte GetByteAttribute(this XmlReader reader, string name)
		{
			// A missing attribute is null here, so Byte.Parse throws ArgumentNullException. This
			// uses the current culture.
			return Byte.Parse(reader.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a byte value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The byte value of the attribute, <br/>
		/// or defaultValue if an error occurs.
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static byte GetByteAttribute(this XmlReader reader, string name, byte defaultValue)
		{
			byte bResult = defaultValue;

			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = reader.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						bResult = Byte.Parse(sValue);
				}
			}
			catch (ArgumentNullException) //argument error
			{

			}
			catch (FormatException) //format error
			{

			}
			catch (OverflowException) //overflow error
			{

			}

			return bResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a double value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>The double value of the attribute.</returns>
		/// <exception cref="ArgumentNullException">name is a null reference.</exception>
		/// <exception cref="FormatException">The attribute cannot be converted to a double.</exception>
		/// <exception cref="OverflowException">The resulting double is too large.</exception>
		public static double GetDoubleAttribute(this XmlReader reader, string name)
		{
			// This uses the current culture, and a missing attribute is null, which throws
			// ArgumentNullException.
			return Double.Parse(reader.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a double value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The double value of the attribute, <br/>
		/// or defaultValue if an error occurs.
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static double GetDoubleAttribute(this XmlReader reader, string name, double defaultValue)
		{
			double dbResult = defaultValue;

			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = reader.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						dbResult = Double.Parse(sValue);
				}
			}
			catch (ArgumentNullException) //argument error
			{

			}
			catch (FormatException) //format error
			{

			}
			catch (OverflowException) //overflow error
			{

			}

			return dbResult;
		}

		/// <summary>
		/// Gets an attribute value that represents an enumeration value.
		/// </summary>
		/// <typeparam name="T">An enumeration type.</typeparam>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>An enumeration value of the attribute.</returns>
		/// <exception cref="ArgumentNullException">name is a null reference.</exception>
		/// <exception cref="ConversionException">The attribute is missing, empty or not valid for the given enumeration type.</exception>
		public static T GetEnumAttribute<T>(this XmlReader reader, string name)
		{
			string strValue = reader.GetAttribute(name);

			// Null and empty are both reported as ConversionException, so a missing attribute
			// never reaches ToEnum.
			if (string.IsNullOrEmpty(strValue))
				throw new ConversionException("Null/Empty attribute name.");

			return PelvobexBase.ToEnum<T>(strValue);
		}

		/// <summary>
		/// Gets an attribute value that represents an enumeration value.
		/// </summary>
		/// <typeparam name="T">An enumeration type.</typeparam>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// An enumeration value of the attribute, <br/>
		/// or defaultValue if an error occurs.
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static T GetEnumAttribute<T>(this XmlReader reader, string name, T defaultValue)
		{
			T tResult = defaultValue;

			// ArgumentException from ToEnum, for example when T is not an enum, also returns the
			// default.
			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = reader.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						tResult = PelvobexBase.ToEnum<T>(sValue);
				}
			}
			catch (ArgumentException) //argument error
			{

			}
			catch (ConversionException) //conversion error
			{

			}

			return tResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a float value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>The float value of the attribute.</returns>
		/// <exception cref="ArgumentNullException">name is a null reference.</exception>
		/// <exception cref="FormatException">The attribute cannot be converted to a float.</exception>
		/// <exception cref="OverflowException">The resulting float is too large.</exception>
		public static float GetFloatAttribute(this XmlReader reader, string name)
		{
			// This uses the current culture, and a missing attribute is null, which throws
			// ArgumentNullException.
			return float.Parse(reader.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a float value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The float value of the attribute, <br/>
		/// or defaultValue if an error occurs.
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static float GetFloatAttribute(this XmlReader reader, string name, float defaultValue)
		{
			float fResult = defaultValue;

			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = reader.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						fResult = float.Parse(sValue);
				}
			}
			catch (ArgumentNullException) //argument error
			{

			}
			catch (FormatException) //format error
			{

			}
			catch (OverflowException) //overflow error
			{

			}

			return fResult;
		}

		/// <summary>
		/// Gets an attribute value that represents a 16-bit integer value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>The integer value of the attribute.</returns>
		/// <exception cref="ArgumentNullException">name is a null reference.</exception>
		/// <exception cref="ConversionException">The attribute cannot be converted to a 16-bit integer.</exception>
		public static short GetInt16Attribute(this XmlReader reader, string name)
		{
			// A missing attribute is null here, so ToInt16 throws ArgumentNullException rather
			// than ConversionException.
			return PelvobexBase.ToInt16(reader.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a 16-bit integer value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The integer value of the attribute, <br/>
		/// or defaultValue if an error occurs.
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static short GetInt16Attribute(this XmlReader reader, string name, short defaultValue)
		{
			short sResult = defaultValue;

			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = reader.GetAttribute(name);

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
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>The integer value of the attribute.</returns>
		/// <exception cref="ArgumentNullException">name is a null reference.</exception>
		/// <exception cref="ConversionException">The attribute cannot be converted to a 32-bit integer.</exception>
		public static int GetInt32Attribute(this XmlReader reader, string name)
		{
			// A missing attribute is null here, so ArgumentNullException is thrown, not
			// ConversionException.
			return PelvobexBase.ToInt32(reader.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a 32-bit integer value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The integer value of the attribute, <br/>
		/// or defaultValue if an error occurs.
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static int GetInt32Attribute(this XmlReader reader, string name, int defaultValue)
		{
			int nResult = defaultValue;

			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = reader.GetAttribute(name);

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
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <returns>The integer value of the attribute.</returns>
		/// <exception cref="ArgumentNullException">name is a null reference.</exception>
		/// <exception cref="ConversionException">The attribute cannot be converted to a long.</exception>
		public static long GetInt64Attribute(this XmlReader reader, string name)
		{
			// A missing attribute is null here, so ArgumentNullException is thrown, not
			// ConversionException.
			return PelvobexBase.ToInt64(reader.GetAttribute(name));
		}

		/// <summary>
		/// Gets an attribute value that represents a 64-bit integer value.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">The name of the attribute to retrieve.</param>
		/// <param name="defaultValue">The default value to use, when an error occurs during conversion</param>
		/// <returns>
		/// The integer value of the attribute, <br/>
		/// or defaultValue if an error occurs.
		/// </returns>
		/// <remarks>This function performs exception handling</remarks>
		public static long GetInt64Attribute(this XmlReader reader, string name, long defaultValue)
		{
			long nResult = defaultValue;

			try
			{
				if (!string.IsNullOrEmpty(name))
				{
					string sValue = reader.GetAttribute(name);

					if (!string.IsNullOrEmpty(sValue))
						nResult = PelvobexBase.ToInt64(sValue);
				}
			}
			catch (ConversionException) //conversion error
			{

			}

			return nResult;
		}

		/// <summary>
		/// Determines whether the XmlReader contains a specified attribute.
		/// </summary>
		/// <param name="reader">This XmlReader.</param>
		/// <param name="name">Attribute name we wish to find. Null or empty names return false.</param>
		/// <returns>true if the attribute exists in the current XmlReader, otherwise false.</returns>
		public static bool HasAttribute(this XmlReader reader, string name)
		{
			bool bHasAttribute = false;

			// Relies on XmlReader.GetAttribute returning null for a missing attribute. An
			// attribute that is present but empty still counts as existing.
			if (!string.IsNullOrEmpty(name))
				bHasAttribute = (null != reader.GetAttribute(name));

			return bHasAttribute;
		}
		#endregion //PelvobexXmlReader Methods
	}
}
