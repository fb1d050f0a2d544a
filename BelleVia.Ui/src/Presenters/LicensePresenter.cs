/*
 * Drives a license-entry view by reacting to its load, accept and cancel events. On load, it fills
 * in any preset license and device id. On accept, it stores the key, checks it with the license
 * service and branches on the returned status. A status of "OK" raises ValidLicense and closes the
 * view. Other statuses offer Retry, which leaves the view open for another accept, or Cancel,
 * which closes it. StoredLicense must be set before the view loads for it to be shown.
 */
using System;
using System.Windows.Forms;
using log4net;
using BelleVia.Service;
using BelleVia.Ui.Views;

namespace BelleVia.Ui.Presenters
{
    public class LicensePresenter : Presenter<ILicenseView>, ILicensePresenter
    {
        private readonly IDeviceService _deviceService;
        private readonly IRegistryService _registryService;
        private readonly ILicenseService _licenseService;
        private readonly RestClientContext _restClientContext;

        public event EventHandler ValidLicense;
        
        /// <summary>
        /// Set by the caller before the view loads, since it is read only in OnLicenseViewLoad.
        /// </summary>
        public string StoredLicense { get; set; }

        public LicensePresenter(
            IDeviceService deviceService,
            IRegistryService registryService,
            ILicenseService licenseService,
            RestClientContext restClientContext,
            ILicenseView licenseView)
            : base(licenseView)
        {
            _registryService = registryService;
            _deviceService = deviceService;
            _licenseService = licenseService;
            _restClientContext = restClientContext;
            
            View.Load += OnLicenseViewLoad;
            View.AcceptButtonClick += OnAcceptButtonClick;
            View.CancelButtonClick += OnCancelButtonClick;
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(LicensePresenter));
        
        private void OnLicenseViewLoad(object sender, EventArgs e)
        {
            if (StoredLicense != null)
                View.ShowStoredLicense(StoredLicense);
            // The device id is filled in only when a serial number can be read or the registry
            // reports a laser device; otherwise the view keeps whatever DeviceId it already has.
            if (_deviceService.TryGetSerialNumber(out _) ||
                _registryService.IsLaserDevice())
                View.DeviceId = _deviceService.getDeviceId();
        }

        private void OnAcceptButtonClick(object sender, EventArgs e)
        {
            ValidateRegisterKey();
        }
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            View.Close();
        }

        private void ValidateRegisterKey()
        {
            try
            {
                // The key and device id are written to the registry before the license service
                // checks the key, so a key that later fails validation has still been registered.
                _registryService.RegisterKey(View.License, View.DeviceId);
                GlobalVar.LicenseKey = View.License;

                string statusKey = _licenseService.ValidateKey(View.License);
                
                // Status strings are compared exactly. "OK" means success, "Error 500" means the
                // key was rejected, and any other text is shown to the user as a connection
                // problem.
                if (statusKey == "OK")
                {
                    GlobalVar.LicenseKey = View.License;
                    View.ShowMessage("Licencia correcta.", "CORRECTO");
                    logger.Info("Licencia registrada.");
                    this.InvokeEventHandler(ValidLicense, this, new EventArgs());
                    View.Close();
                }
                else if (statusKey == "Error 500")
                {
                    DialogResult dialog = View.ShowMessage(
                        "Licencia incorrecta.",
                        "ERROR EN VALIDACIÓN",
                        MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Warning);

                    if (dialog == DialogResult.Cancel)
                    {
                        View.Close();
                    }
                }
                else
                {
                    // The status text itself becomes the message body, so the user sees whatever
                    // the service returned.
                    DialogResult dialog = View.ShowMessage(
                        statusKey,
                        "PROBLEMA CONEXIÓN API",
                        MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Warning);

                    if (dialog == DialogResult.Cancel)
                    {
                        View.Close();
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception from registering or validating shows the full exception text, logs
                // it and closes the view, with no retry offered.
                View.ShowMessage("Ha ocurrido un error al guardar la licencia: " + exception);
                logger.Error("Error en licencia: " + exception);
                View.Close();
            }
        }
        
        private void OnExitApplication()
        {
            View.Close();
        }
    }
}
