using System;
using System.Collections.Generic;

namespace BelleVia.Events
{
    /// <summary>
    /// Calls the handlers registered for exactly T, synchronously, on the thread that triggers.
    /// </summary>
    public class EventBus : IEventBus
    {
        private readonly Dictionary<Type, List<Delegate>> _handlers = new Dictionary<Type, List<Delegate>>();

        public void Register<T>(Action<T> handler)
        {
            lock (_handlers)
            {
                List<Delegate> handlers;
                if (!_handlers.TryGetValue(typeof(T), out handlers))
                    _handlers[typeof(T)] = handlers = new List<Delegate>();
                handlers.Add(handler);
            }
        }

        public void Unregister<T>(Action<T> handler)
        {
            lock (_handlers)
            {
                List<Delegate> handlers;
                if (_handlers.TryGetValue(typeof(T), out handlers))
                    handlers.Remove(handler);
            }
        }

        public void Trigger<T>(T eventData)
        {
            Delegate[] handlers;
            lock (_handlers)
            {
                List<Delegate> registered;
                if (!_handlers.TryGetValue(typeof(T), out registered))
                    return;
                // A copy, so a handler may unregister itself while the others are called.
                handlers = registered.ToArray();
            }
            foreach (Action<T> handler in handlers)
                handler(eventData);
        }
    }
}
