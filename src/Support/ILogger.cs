/*
 * Writes info and error messages, each stamped with a time the caller supplies.
 */
using System;

namespace Jaltedex.CTDS.Support
{
	public interface ILogger
	{
		void Info(DateTime date, string message);
		void Error(DateTime date, string message);
	}
}
