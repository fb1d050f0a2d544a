using System;
using System.Linq;

/* Action Invoker pattern from:
 * Passive View - A Simple Smart Client Application Pattern
 * http://msdn.microsoft.com/en-us/library/ms954830.aspx
 * http://www.codeproject.com/KB/cs/MVP.aspx
 */
namespace BelleVia.Ui
{
    public static class IActionInvokerExtensions
    {
        /// <summary>
        /// A null action is ignored, so callers can pass unset handlers.
        /// </summary>
        public static void InvokeAction(this IActionInvoker actionInvoker, Action invokedAction)
        {
            if (invokedAction != null)
                invokedAction();
        }
        /// <summary>
        /// A null action is ignored and the data is never used.
        /// </summary>
        public static void InvokeAction<T>(this IActionInvoker actionInvoker, Action<T> invokedAction, T invokedActionData)
        {
            if(invokedAction != null)
                invokedAction(invokedActionData);
        }
    }
}
