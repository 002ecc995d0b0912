/*
 * Exception for csv parse failures, with the usual message and inner-exception constructors and
 * the protected serialization constructor that the [Serializable] attribute needs to rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace Valbetra.Uvc.Configurator.Utils
{
    /// <summary>
	/// Exception class for csv parser
	/// </summary>
	[Serializable]
	public class CsvParseException : Exception
	{
		public CsvParseException()
		{
		}

		public CsvParseException(string message)
			: base(message)
		{
		}

		public CsvParseException(string message, Exception inner)
			: base(message, inner)
		{
		}

		protected CsvParseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
