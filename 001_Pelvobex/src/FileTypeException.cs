/*
 * Reports a file-type error that carries a kind and a numeric file type, building its message from
 * the kind on every read. The two constructors that take a string always set the kind to Invalid
 * and pass formatted text to the base class, which Message then returns. GetObjectData writes the
 * kind and file type under named keys, and the private serialization constructor reads them back
 * under the same keys.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

using Pelvobex.Properties;

namespace Pelvobex
{
	[Serializable]
	public sealed class FileTypeException :
		Exception, ISerializable
	{
		private FileTypeExceptionType _exceptionType;
		private int _fileType;

		#region Constructors

		public FileTypeException() : this( FileTypeExceptionType.Undefined ) { }
		
		public FileTypeException( FileTypeExceptionType exceptionType )
		{
			// -1 marks that no file type was given; FileType returns it unchanged.
			_fileType = -1;
			_exceptionType = exceptionType;
		}

		public FileTypeException( FileTypeExceptionType exceptionType, int fileType ) : this( exceptionType )
		{
			_fileType = fileType;
		}

		#region Pass thrus

		public FileTypeException( string invalidValue, Exception innerException ) :
			base( PelvobexBase.Format( Resources.FmtInvalidFileType, invalidValue ), innerException )
		{
			_fileType = -1;
			_exceptionType = FileTypeExceptionType.Invalid;
		}
		
		public FileTypeException( string invalidValue ) :
			base( PelvobexBase.Format( Resources.FmtInvalidFileType, invalidValue ) )
		{
			_fileType = -1;
			_exceptionType = FileTypeExceptionType.Invalid;
		}

		#endregion

		#region Serialization

		private FileTypeException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			// These keys must match the ones written in GetObjectData, or deserialization fails to
			// find them.
			_fileType = info.GetInt32( "FileType" );
			_exceptionType = PelvobexBase.ToEnum<FileTypeExceptionType>( info.GetString( "ExceptionType" ) );
		}

		#endregion

		#endregion

		#region Properties

		#region Overridden

		public override string Message
		{
			get
			{
				string message = String.Empty;

				// Any kind without a case here leaves the message as String.Empty.
				switch ( _exceptionType )
				{
					case FileTypeExceptionType.Undefined:
						message = "The file type field is empty, this field must have a value.";
						break;

					case FileTypeExceptionType.NoImageFile:
						message = PelvobexBase.Format( Resources.FmtNoImageFileProvided, _fileType );
						break;

					case FileTypeExceptionType.Invalid:
						// For the string constructors this is the formatted invalid value, but for
						// an Invalid kind passed directly it is the base class's default text.
						message = base.Message;
						break;

					case FileTypeExceptionType.OutOfRange:
						// MaxFileType, 99999, is passed as the upper bound shown in the out-of-range text.
						message = PelvobexBase.Format( Resources.FmtInvalidFileTypeRange, _fileType, PelvobexBase.MaxFileType );
						break;
				}

				return message;
			}
		}
		#endregion

		public int FileType
		{
			get { return _fileType; }
		}

		public FileTypeExceptionType ExceptionType
		{
			get { return _exceptionType; }
		}

		#endregion

		#region Methods

		#region Overridden

		[SecurityCritical]
		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// A null info is skipped, so nothing is written, not even the base data.
			if ( null != info )
			{
				info.AddValue( "ExceptionType", _exceptionType );
				info.AddValue( "FileType", _fileType );
				base.GetObjectData( info, context );
			}
		}

		#endregion

		#endregion
	}
}
