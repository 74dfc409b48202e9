/*
 * Unity call handler, also usable as a handler attribute, that logs intercepted calls through
 * localized texts. It logs the "Type.Method" key before the rest of the pipeline runs, then the
 * error text of any exception. For methods marked LogEnd, it also logs a ".success" or ".fail"
 * entry.
 */
using System;
using System.Linq;
using Jaltedex.CTDS.Configuration;
using Jaltedex.CTDS.Exceptions;
using Jaltedex.CTDS.Support;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Jaltedex.CTDS.Interceptors
{
	public class LogAttribute : HandlerAttribute, ICallHandler
	{
		private delegate void CallLog(DateTime date, string message);

		[Dependency]
		public ILogger Logger { private get; set; }

		[Dependency]
		public ApplicationTexts ApplicationTexts { private get; set; }

		public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
		{
			Type type = input.ReflectedType();
			// The method is found on the reflected type by name and parameter types, so a LogEnd
			// attribute on that type's member is seen.
			var methodInfo = type.GetMethod(input.MethodBase.Name, input.MethodBase.GetParameters().Select(x => x.ParameterType).ToArray());

			bool logEnd = methodInfo.GetCustomAttributes(typeof (LogEndAttribute), true).Length > 0;

			string message = type.Name + "." + input.MethodBase.Name;
			
			Info(message);

			// The result is returned unchanged, including any exception it carries.
			IMethodReturn result = getNext()(input, getNext);
			if (result.Exception != null)
			{
				if (result.Exception is CompositeException)
				{
					// Each inner exception of a CompositeException is logged under its own message
					// key.
					foreach (CTDSException exception in ((CompositeException) result.Exception).Exceptions)
					{
						Error(exception.MessageKey(ApplicationTexts), exception.MessageArgs);
					}
				}
				else if (result.Exception is CTDSException)
				{
					CTDSException exception = (CTDSException)result.Exception;
					Error(exception.MessageKey(ApplicationTexts), exception.MessageArgs);
				}
				else
				{
					Error("unexpected", result.Exception.Message);
				}

				if (logEnd)
				{
					Info(message + ".fail");
				}
			}
			else if (logEnd)
			{
				Info(message + ".success");
			}

			return result;
		}

		private void Log(CallLog log, string category, string message, params object[] args)
		{
			string text = string.Format(ApplicationTexts.Get(category, message), args);
			log(DateTime.Now, text);
		}

		private void Info(string message, params object[] args)
		{
			Log(Logger.Info, "logs", message, args);
		}

		private void Error(string message, params object[] args)
		{
			Log(Logger.Error, "errors", message, args);
		}

		public override ICallHandler CreateHandler(IUnityContainer container)
		{
			// The attribute instance gets its Logger and ApplicationTexts from the container and
			// serves as its own handler.
			container.BuildUp(this);
			return this;
		}
	}
}
