/*
 * Login screen contract: an Authenticate event, editable username and password, and localized
 * strings.
 */
using System;
using BelleVia.Localization;

namespace BelleVia.Ui.Views
{
    public interface ILoginView : IView
    {
        event EventHandler Authenticate;
        string Username { get; set; }
        string Password { get; set; }
        ILocalizableResource ResourceSet { get; }
    }
}
