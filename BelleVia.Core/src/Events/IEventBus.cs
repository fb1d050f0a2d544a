/*
 * Contract for registering handlers by event type and triggering them.
 */
using System;

namespace BelleVia.Events
{
    public interface IEventBus
    {
        void Register<T>(Action<T> handler);
        void Unregister<T>(Action<T> handler);
        void Trigger<T>(T eventData);
    }
}
