/*
 * Adds a SafeInvoke overload for actions without a result by wrapping the action in a function
 * that returns null.
 */
using System;
using System.Windows.Forms;

namespace Jaltedex.CTDS.Support {

    public static partial class AsyncUIExtensions {

        public static void SafeInvoke<TControl>(this TControl self, Action<TControl> invoke) where TControl : Control {
            self.SafeInvoke<TControl, object>(x => {
                invoke(x);
                return null;
            });
        }

    }

}
