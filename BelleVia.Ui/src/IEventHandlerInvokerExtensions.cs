/*
 * Extension overloads that fill in default arguments and then raise a plain or generic event
 * handler. Each shorter overload forwards to the full form that takes both sender and arguments.
 * Only that full form invokes the delegate, and it does nothing when no handler is attached, so
 * callers need no null check of their own.
 */
using System;

namespace BelleVia.Ui {
	public static class IEventHandlerInvokerExtensions {

		/// <summary>
		/// Uses the invoker itself as sender and a new empty EventArgs.
		/// </summary>
		public static void InvokeEventHandler(this IEventHandlerInvoker eventHandlerInvoker, EventHandler invokedEventHandler) {
			eventHandlerInvoker.InvokeEventHandler(invokedEventHandler, eventHandlerInvoker, new EventArgs());
		}

		public static void InvokeEventHandler(this IEventHandlerInvoker eventHandlerInvoker, EventHandler invokedEventHandler, object sender) {
			eventHandlerInvoker.InvokeEventHandler(invokedEventHandler, sender, new EventArgs());
		}

		public static void InvokeEventHandler(this IEventHandlerInvoker eventHandlerInvoker, EventHandler invokedEventHandler, EventArgs eventArgs) {
			eventHandlerInvoker.InvokeEventHandler(invokedEventHandler, eventHandlerInvoker, eventArgs);
		}

		public static void InvokeEventHandler(this IEventHandlerInvoker eventHandlerInvoker, EventHandler invokedEventHandler, object sender, EventArgs eventArgs) {
			// The delegate arrives as a parameter, so the check and the call see the same
			// instance; null means no subscribers.
			if(invokedEventHandler != null)
				invokedEventHandler(sender, eventArgs);
		}

		/// <summary>
		/// Activator.CreateInstance&lt;T&gt; needs T to have a public parameterless constructor,
		/// otherwise it throws at run time.
		/// </summary>
		public static void InvokeEventHandler<T>(this IEventHandlerInvoker eventHandlerInvoker, EventHandler<T> invokedEventHandler) where T : EventArgs {
			eventHandlerInvoker.InvokeEventHandler<T>(invokedEventHandler, eventHandlerInvoker, Activator.CreateInstance<T>());
		}

		public static void InvokeEventHandler<T>(this IEventHandlerInvoker eventHandlerInvoker, EventHandler<T> invokedEventHandler, object sender) where T : EventArgs {
			eventHandlerInvoker.InvokeEventHandler<T>(invokedEventHandler, sender, Activator.CreateInstance<T>());
		}

		public static void InvokeEventHandler<T>(this IEventHandlerInvoker eventHandlerInvoker, EventHandler<T> invokedEventHandler, T invokedEventHandlerArgs) where T : EventArgs {
			eventHandlerInvoker.InvokeEventHandler<T>(invokedEventHandler, eventHandlerInvoker, invokedEventHandlerArgs);
		}

		/// <summary>
		/// Generic counterpart of the plain full form; it skips the call for a null handler the
		/// same way.
		/// </summary>
		public static void InvokeEventHandler<T>(this IEventHandlerInvoker eventHandlerInvoker, EventHandler<T> invokedEventHandler, object sender, T invokedEventHandlerArgs) where T : EventArgs {
			if(invokedEventHandler != null)
				invokedEventHandler(sender, invokedEventHandlerArgs);
		}
	}
}
