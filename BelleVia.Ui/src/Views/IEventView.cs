/*
 * The contract EventPresenter works against: the three screen events it handles, the checked
 * gates, the session list to show, the localized strings and a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BelleVia.Domain.ViewModels;
using BelleVia.Localization;

namespace BelleVia.Ui.Views
{
    public interface IEventView : IView
    {
        event EventHandler EntradaSelected;
        event EventHandler ShowConfiguration;
        event EventHandler BackMenuItem;
        IEnumerable<AccessPointViewModel> SelectedAccessPoints { get; }
        void ShowEvents(IEnumerable<EventViewModel> events);
        ILocalizableResource ResourceSet { get; }
        DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);
    }
}
