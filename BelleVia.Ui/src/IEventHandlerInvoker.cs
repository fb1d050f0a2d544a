namespace BelleVia.Ui
{
    /// <summary>
    /// Marks a class that raises events through IEventHandlerInvokerExtensions.
    /// </summary>
    public interface IEventHandlerInvoker
    {
    }

    /// <summary>
    /// Marks a class that runs actions through IActionInvokerExtensions.
    /// </summary>
    public interface IActionInvoker
    {
    }
}
