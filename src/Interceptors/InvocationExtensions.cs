/*
 * Builds error keys and CTDSException instances from a method call caught by Unity interception
 * and its failed return. A key has the form class.method.error: for example, Post on Transmitter
 * gives "Transmitter.Post.generic". Clicker failures use the fixed key "clicker", and other
 * failures try a key named after the exception type before the generic one.
 */
using System;
using System.Collections.Generic;
using Jaltedex.Clicker;
using Jaltedex.CTDS.Exceptions;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Jaltedex.CTDS.Interceptors {

    public static class InvocationExtensions {

        public static string ErrorKey(this IMethodInvocation self, string error = "generic") {
            return self.ReflectedType().Name + '.' + self.MethodBase.Name + '.' + error;
        }
        
        public static CTDSException CTDSExceptionFor(this IMethodInvocation self, IMethodReturn result) {
            if (result.Exception is ClickerException) {
                var clickerException = (ClickerException) result.Exception;
                // The data holds the clicker method, its result and then its arguments, in that
                // order.
                var data = new List<object> {clickerException.Method, clickerException.Result};
                data.AddRange(clickerException.Args);
                return new CTDSException("clicker",  data.ToArray());
            } else {
                var data = new object[self.Arguments.Count + 1];
                // The exception message comes first, followed by the call's arguments in order.
                data[0] = result.Exception.Message;
                for (var i = 0; i < self.Arguments.Count; i++) {
                    data[i + 1] = self.Arguments[i];
                }
                // The word Exception is removed from the type name: a TimeoutException on Transmit
                // gives "Transmitter.Transmit.Timeout".
                var exceptionKey = ErrorKey(self, result.Exception.GetType().Name.Replace("Exception", string.Empty));
                var genericKey = ErrorKey(self);
                return new CTDSException(new [] { exceptionKey, genericKey }, data);
            }
        }

        public static Type ReflectedType(this IMethodInvocation self) {
            var result = self.MethodBase.ReflectedType;
            // When the method is declared on an interface, the target's concrete class is used, so
            // the key names the class and not the interface.
            if (result.IsInterface) {
                result = self.Target.GetType();
            }
            return result;
        }
    }

}
