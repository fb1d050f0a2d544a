/*
 * Wraps errors from the native decoder library in a .NET exception that can carry a result code.
 * The result-code constructors build the message from a fixed name lookup plus the enum's own
 * ToString. The message-only constructors leave the code at its default. GetLastError reads the
 * library's most recent code, which callers can pass in.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MiveRix.Embedded.SwiftDecoder
{
    /// <summary>
    /// Exception raised for errors reported by the SwiftDecoder Assembly
    /// </summary>
	public class SDDecodeException : Exception
	{
		/// <summary>
		/// Set only by the two result-code constructors; the other three constructors leave it at
		/// the enum's zero value.
		/// </summary>
		private readonly SwiftDecoderAssembly.ResultCodes m_ResultCode;

		/// <summary>
		/// Imports SD_GetLastError from SD2.dll; because SetLastError is true, the runtime also
		/// records the OS error after the call, readable through Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport ( "SD2.dll", EntryPoint = "SD_GetLastError", CharSet = CharSet.Unicode, SetLastError = true )]
		public extern static SwiftDecoderAssembly.ResultCodes GetLastError ();

		public SwiftDecoderAssembly.ResultCodes ResultCode { get { return m_ResultCode; } }

		#region constructors

		internal SDDecodeException ()
			: base () { }

		internal SDDecodeException ( string Message )
			: base ( Message ) { }

		internal SDDecodeException ( string Message, Exception InnerException )
			: base ( Message, InnerException ) { }

		internal SDDecodeException ( SwiftDecoderAssembly.ResultCodes ResultCode )
			: base ( DecodeResultToString ( ResultCode ) + " : RC=" + ResultCode.ToString () )
		{
			m_ResultCode = ResultCode;
		}

		internal SDDecodeException ( SwiftDecoderAssembly.ResultCodes ResultCode, Exception ex )
			: base ( DecodeResultToString ( ResultCode ) + " : RC=" + ResultCode.ToString (), ex )
		{
			m_ResultCode = ResultCode;
		}

		#endregion constructors

		static string DecodeResultToString ( SwiftDecoderAssembly.ResultCodes ResultCode )
		{

		    StringBuilder buffer = new StringBuilder ();

			switch ( ResultCode )
			{
				case SwiftDecoderAssembly.ResultCodes.ERR_INIT:
					buffer.Append ( "RUN SUCCESS" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_INVALID_HANDLE:
					buffer.Append ( "ERR_INVALID_HANDLE" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_READ_ONLY:
					buffer.Append ( "ERR_READ_ONLY" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_UNKNOWN_PROPERTY:
					buffer.Append ( "ERR_UNKNOWN_PROPERTY" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_TOO_MANY_OBJECTS:
					buffer.Append ( "ERR_TOO_MANY_OBJECTS" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_PROPERTY_LIFETIME:
					buffer.Append ( "ERR_PROPERTY_LIFETIME" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_COMPONENT_ABSENT:
					buffer.Append ( "ERR_COMPONENT_ABSENT" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_COMPONENT_UNAUTHORIZED:
					buffer.Append ( "ERR_COMPONENT_UNAUTHORIZED" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_PROPERTY_VALUE:
					buffer.Append ( "ERR_PROPERTY_VALUE" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_IMAGE_PROPERTY_VALUE:
					buffer.Append ( "ERR_IMAGE_PROPERTY_VALUE" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_INSUFFICIENT_MEMORY:
					buffer.Append ( "ERR_INSUFFICIENT_MEMORY" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_AGC_COMPONENT_UNREACHABLE:
					buffer.Append ( "ERR_AGC_COMPONENT_UNREACHABLE" );
					break;
				case SwiftDecoderAssembly.ResultCodes.ERR_ILLEGAL_FUNCTION:
					buffer.Append ( "ERR_ILLEGAL_FUNCTION" );
					break;
				default:
					buffer.Append ( "UNKNOWN ERROR" );
					break;
			}
            string error = buffer.ToString();
            // Cuts the text at the first null character if there is one; with no null the whole
            // string is returned as built.
            int end = error.IndexOf('\0');
			return end < 0 ? error : error.Substring(0, end);
		}
	}
}
