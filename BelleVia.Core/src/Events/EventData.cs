namespace BelleVia.Events
{
    /// <summary>
    /// Base of the data carried by the event bus: one value of type T.
    /// </summary>
    public class EventData<T>
    {
        public EventData(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
