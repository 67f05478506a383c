/*
 * Internal exception type whose three constructors pass any message and inner exception unchanged
 * to the base Exception class.
 */
using System;

namespace Detection.Exceptions
{
	class MissingVendorApplicationException : Exception
	{
		internal MissingVendorApplicationException() : base() { }

		internal MissingVendorApplicationException(string message) : base(message) { }

		internal MissingVendorApplicationException(string message, Exception innerException)
			: base(message, innerException) { }
	}
}
