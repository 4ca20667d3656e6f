// Stand-in for MvvmCross's MvxException: an exception with a formatted message.
using System;

namespace MvvmCross.Platform.Exceptions
{
	public class MvxException : Exception
	{
		public MvxException(string messageFormat, params object[] args) : base(string.Format(messageFormat, args))
		{
		}

		public MvxException(Exception innerException, string messageFormat, params object[] args)
			: base(string.Format(messageFormat, args), innerException)
		{
		}
	}
}
