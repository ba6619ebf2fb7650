/*
 * Defines exceptions; TelsalinException carries an error number, a source and a caller-supplied
 * stack string that replaces the runtime stack trace.
 */
using System;

namespace Telsalin
{
	public class ByRefException : Exception
	{
	}

	public class TelsalinException : Exception
	{
		string _stack;
		public int ErrorNumber;

		public TelsalinException(int error, string msg, string stack, string source) : base(msg)
		{
			ErrorNumber = error;
			_stack = stack;
			Source = source;
		}
		public override string StackTrace { get { return _stack; } }
	}
}
