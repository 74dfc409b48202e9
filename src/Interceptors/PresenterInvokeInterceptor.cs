/*
 * Call handler that runs the intercepted presenter call on a thread-pool thread and returns to the
 * caller at once with a null result. While the call runs, the form that was active when it was
 * made shows a wait cursor. A failure is reported through the message box service and then
 * cleared.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Jaltedex.CTDS.Exceptions;
using Jaltedex.CTDS.Support;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Jaltedex.CTDS.Interceptors
{
    public class PresenterInvokeInterceptor : ICallHandler
    {
        [Dependency]
        public Support.MessageBox MessageBox { private get; set; }

        public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
        {
            // Captured before queuing so that the same form both gets and loses the wait cursor.
            var currentForm = Form.ActiveForm;

            ThreadPool.QueueUserWorkItem(x => 
            {
                ExecuteInUI(currentForm, form => form.UseWaitCursor = true);

                var result = getNext().Invoke(input, getNext);
                if (result.Exception != null)
                {
                    // Composite exceptions are converted by CTDSExceptionFor; any other exception
                    // is cast directly, so it must already be a CTDSException.
                    var ex = result.Exception is CompositeException
                                 ? input.CTDSExceptionFor(result)
                                 : (CTDSException) result.Exception;
                    MessageBox.Error(ex);
                }

                result.Exception = null;

                // The cursor is reset only while the form is still visible.
                if (currentForm != null &&
                    currentForm.Visible)
                {
                    ExecuteInUI(currentForm, form => form.UseWaitCursor = false);
                }
            });

            // Callers get a null return value before the work finishes, so intercepted methods
            // cannot pass results back.
            return input.CreateMethodReturn(null);
        }

        public int Order { get; set; }

        private static void ExecuteInUI(Form form, System.Action<Form> action)
        {
            if (form == null) return;

            try
            {
                // Invoke runs the action on the form's UI thread and blocks the pool thread until
                // it completes.
                form.Invoke(new System.Action(() => action(form)));
            }
            catch (ObjectDisposedException)
            {
                // NOTE it is normal situation - just quit current thread
            }
        }
    }
}
