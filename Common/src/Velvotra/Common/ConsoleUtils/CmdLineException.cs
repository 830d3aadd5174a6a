/*
 * Exception for command-line parsing errors: the message is a format string whose {0} is filled
 * with the offending option, and that option is also kept as text.
 */
using System;
using System.Runtime.Serialization;

namespace Velvotra.Common.ConsoleUtils
{
	[Serializable]
	public class CmdLineException : ApplicationException
	{
		private string _option;

		public CmdLineException()
		{
		}

		public CmdLineException(string message, char option) : base(String.Format(message, option))
		{
			_option = new string(option, 1);
		}

		public CmdLineException(string message, string option) : base(String.Format(message, option))
		{
			_option = option;
		}

		protected CmdLineException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
