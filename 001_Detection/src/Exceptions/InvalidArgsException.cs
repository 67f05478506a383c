using System;

namespace Detection.Exceptions
{
	/// <summary>
	/// The exception that is thrown when one of arguments provided to a method is not valid.
	/// </summary>
	public class InvalidArgsException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the Exception class.
		/// </summary>
		public InvalidArgsException() { }
		/// <summary>
		/// Initializes a new instance of the Exception class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public InvalidArgsException(string message) : base(message) { }
		/// <summary>
		/// Initializes a new instance of the Exception class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
		public InvalidArgsException(string message, Exception innerException)
			: base(message, innerException) { }
	}
}
