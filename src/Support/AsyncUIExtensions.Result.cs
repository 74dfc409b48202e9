/*
 * Runs a function on the control's UI thread, through Invoke when the caller is on another thread
 * and directly otherwise, and returns its result. A control without a window handle, such as a
 * closed dialog, is called directly, since there is nothing to invoke on.
 */
using System;
using System.Windows.Forms;

namespace Jaltedex.CTDS.Support {

    public static partial class AsyncUIExtensions {

        public static TResult SafeInvoke<TControl, TResult>(this TControl self, Func<TControl, TResult> invoke) where TControl : Control {
            if (self.InvokeRequired && self.IsHandleCreated) {
                return (TResult) self.Invoke(invoke, self);
            }
            return invoke(self);
        }

    }

}
