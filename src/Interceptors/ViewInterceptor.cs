/*
 * Unity call handler that runs the rest of the call pipeline through SafeInvoke on the intercepted
 * object and returns its result.
 */
using System.Windows.Forms;
using Jaltedex.CTDS.Support;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Jaltedex.CTDS.Interceptors {

    public class ViewInterceptor : ICallHandler {

        public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext) {
            // The target must be a Control, or this cast throws.
            var control = (Control) input.Target;
            return control.SafeInvoke(x => getNext()(input, getNext));
        }
        public int Order { get; set; }
    }

}
