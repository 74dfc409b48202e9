/*
 * Unity call handler that lets the intercepted call run first and then inspects its result. Any
 * exception that is not already a CTDSException is swapped for the one built by CTDSExceptionFor,
 * so callers only ever see CTDSException failures. The return value itself passes through
 * unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Jaltedex.CTDS.Interceptors
{
    public class HandleErrorAttribute : HandlerAttribute, ICallHandler
    {
        public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
        {
            var returnValue = getNext().Invoke(input, getNext);

            var exception = returnValue.Exception;
            // Exceptions that are already CTDSException pass through untouched, so errors
            // translated further down the chain are not wrapped a second time.
            if (exception != null && !(exception is Exceptions.CTDSException))
                returnValue.Exception = input.CTDSExceptionFor(returnValue);

            return returnValue;
        }

        [Conditional("DEBUG")]
        private static void DebugWebException(Exception exception)
        {
            if (!(exception is WebException))
                return;

            var response = new StreamReader(((WebException) exception).Response.GetResponseStream()).ReadToEnd();
            Trace.WriteLine(response);
        }

        /// <summary>
        /// The attribute instance is itself the handler, so one object serves every intercepted
        /// call and must keep no per-call state.
        /// </summary>
        public override ICallHandler CreateHandler(IUnityContainer container)
        {
            return this;
        }
    }
}
