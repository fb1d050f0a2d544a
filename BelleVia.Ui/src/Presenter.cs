
/*
 * Ties a presenter to one view and relays the view's Disposed event to the presenter's own
 * Disposed subscribers. Disposing the presenter disposes the view, so any teardown that the view's
 * Disposed event drives flows back through the presenter.
 */
namespace BelleVia.Ui
{
    public abstract class Presenter<TView> : IPresenter<TView>
        where TView : class, IView
    {
        private readonly TView _view;

        protected Presenter(TView view)
        {
            this._view = view;
            // This subscription is the presenter's only link from view teardown to its own
            // Disposed event.
            _view.Disposed += OnViewDisposed;
        }

        protected virtual void OnViewDisposed(object sender, System.EventArgs e)
        {
            this.InvokeEventHandler(_disposed, sender, e);
        }

        public TView View
        {
            get { return _view; }
        }

        private event System.EventHandler _disposed;
        /// <summary>
        /// Subscribers are added and removed under a lock on the presenter instance, and
        /// OnViewDisposed invokes them.
        /// </summary>
        public event System.EventHandler Disposed
        {
            add
            {
                lock (this)
                {
                    this._disposed += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this._disposed -= value;
                }
            }
        }

        public void Dispose()
        {
            this.View.Dispose();
        }
    }
}
