/*
 * License screen contract: accept and cancel events, the device id, the entered license, display
 * of a stored license, and three message box overloads, the last defaulting to Button1.
 */
using System;
using System.Windows.Forms;

namespace BelleVia.Ui.Views
{
    public interface ILicenseView : IView
    {
        event EventHandler AcceptButtonClick;
        event EventHandler CancelButtonClick;
        string DeviceId { get; set; }
        string License { get; }
        void ShowStoredLicense(string storedLicense);
        DialogResult ShowMessage(string text);
        DialogResult ShowMessage(string text, string caption);
        DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1);
    }
}
