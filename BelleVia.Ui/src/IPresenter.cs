/*
 * Presenter contract exposing the single view it drives, constrained to views.
 */
namespace BelleVia.Ui
{
    public interface IPresenter<TView> : IEventHandlerInvoker
        where TView : class, IView
    {
        TView View { get; }
    }
}
