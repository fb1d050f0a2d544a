using System;
using System.Windows.Forms;

namespace BelleVia.Ui
{
    /// <summary>
    /// A screen as its presenter sees it; views are forms.
    /// </summary>
    public interface IView : IEventHandlerInvoker, IDisposable
    {
        event EventHandler Load;
        event EventHandler Closed;
        event EventHandler Disposed;
        void Show();
        DialogResult ShowDialog();
        void Close();
    }
}
