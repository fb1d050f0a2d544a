/*
 * Starts the application: ApplicationRuntimeContext bundles the shared services, and
 * ApplicationRuntime.Run uses them to set up logging, pick the REST endpoint and open the data
 * connection before choosing the first screen. If the registry service reports no installed
 * license, a modal license dialog runs, and its ValidLicense event decides whether control moves
 * on to login or the application exits. Otherwise the license key is read from the registry and
 * sent to a REST validation call. The returned string then selects a license, login or no-access
 * screen, which runs through MvpApplication.
 */
using System;
using System.IO;
using System.Windows.Forms;
using log4net;
using log4net.Config;
using log4net.Util;
using Microsoft.Win32;
using BelleVia.Configuration;
using BelleVia.Data;
using BelleVia.Events;
using BelleVia.Service;
using BelleVia.Ui;
using BelleVia.Ui.Presenters;
using BelleVia.Ui.Views;
using OpenNETCF.WindowsCE;

namespace BelleVia.Runtime
{
    /// <summary>
    /// Read-only bundle of the services ApplicationRuntime needs. The constructor stores each
    /// argument as given, with no null checks, so a null argument reaches Run unchanged.
    /// </summary>
    public class ApplicationRuntimeContext
    {
        private readonly IApplicationConfiguration _applicationConfiguration;
        private readonly IApplicationProfileCache _applicationProfileCache;
        private readonly IEventBus _eventBus;
        private readonly IRegistryService _registryService;
        private readonly IDeviceService _deviceService;
        private readonly ILicenseService _licenseService;
        private readonly RestClientContext _restClientContext;
        private readonly IRestClientFactory _restClientFactory;
        private readonly SyncDB _syncDB;

        public IApplicationConfiguration ApplicationConfiguration { get { return _applicationConfiguration; } }
        public IApplicationProfileCache ApplicationProfileCache { get { return _applicationProfileCache; } }
        public IEventBus EventBus { get { return _eventBus; } }
        public IRegistryService RegistryService { get { return _registryService; } }
        public IDeviceService DeviceService { get { return _deviceService; } }
        public ILicenseService LicenseService { get { return _licenseService; } }
        public RestClientContext RestClientContext { get { return _restClientContext; } }
        public IRestClientFactory RestClientFactory { get { return _restClientFactory; } }
        public SyncDB SyncDB { get { return _syncDB; } }

        public ApplicationRuntimeContext(
            IApplicationConfiguration applicationConfiguration,
            IApplicationProfileCache applicationProfileCache,
            IEventBus eventBus,
            IRegistryService registryService,
            IDeviceService deviceService,
            ILicenseService licenseService,
            RestClientContext restClientContext,
            IRestClientFactory restClientFactory,
            SyncDB syncDB)
        {
            _applicationConfiguration = applicationConfiguration;
            _applicationProfileCache = applicationProfileCache;
            _eventBus = eventBus;
            _registryService = registryService;
            _deviceService = deviceService;
            _licenseService = licenseService;
            _restClientContext = restClientContext;
            _restClientFactory = restClientFactory;
            _syncDB = syncDB;
        }
    }

    /// <summary>
    /// Drives startup. Run picks the first screen and ValidLicenseState continues to login after a
    /// successful license entry.
    /// </summary>
    public class ApplicationRuntime
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ApplicationRuntime));

        private readonly ApplicationRuntimeContext _context;

        private readonly ViewContext _viewContext;

        /// <summary>
        /// Continuation for the modal license path. It starts as Application.Exit, is replaced by
        /// ValidLicenseState when the presenter raises ValidLicense, and is called once after the
        /// dialog closes.
        /// </summary>
        private Action NextState { get; set; }

        public ApplicationRuntime(ApplicationRuntimeContext context, ViewContext viewContext)
        {
            _context = context;
            _viewContext = viewContext;
        }

        /// <summary>
        /// Every screen started here through ShowDialog or MvpApplication.Run opens only after the
        /// logging, endpoint and connection steps above it have run.
        /// </summary>
        public void Run()
        {
            IApplicationConfiguration ApplicationConfiguration = _context.ApplicationConfiguration;
            IApplicationProfileCache ApplicationProfileCache = _context.ApplicationProfileCache;
            RestClientContext RestClientContext = _context.RestClientContext;
            IRestClientFactory RestClientFactory = _context.RestClientFactory;
            SyncDB syncDB = _context.SyncDB;
            IRegistryService RegistryService = _context.RegistryService;
            IDeviceService DeviceService = _context.DeviceService;
            ILicenseService LicenseService = _context.LicenseService;
            ViewContext ViewContext = _viewContext;

            PowerManagement.PowerDown += new DeviceNotification(OnDevicePowerDown);
            PowerManagement.PowerUp += new DeviceNotification(OnDevicePowerUp);

            // Logging is configured from log4net.config in the application folder. If the file is
            // missing, a message box is shown and startup continues, so later log calls use
            // whatever log4net setup already exists.
            var logConfigPath = ApplicationEnvironment.QualifyPath("log4net.config");
            if (File.Exists(logConfigPath))
            {
                XmlConfigurator.Configure(new FileInfo(logConfigPath));
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(
                    "Can't find the log4net.config file.",
                    "Log Error");
            }
            logger.Info("INICIO APP");

            // Stores the device id as a global log4net property so log layouts can include it in
            // each entry.
            GlobalContext.Properties["idterminal"] = DeviceService.getDeviceId();
            RestApiEndpointConfigurationElement endpoint;
            // The endpoint is looked up by the profile's environment name. If no endpoint has that
            // name, RestClientContext keeps the endpoint it already had.
            if (ApplicationConfiguration.RestApi.Endpoints
                .TryGetByName(ApplicationProfileCache.Environment, out endpoint))
                RestClientContext.Endpoint = endpoint;
            logger.Info("INICIO 1");
            // Connection errors are logged and swallowed so startup goes on. Later REST calls run
            // whether or not the connection came up.
            try
            {
                var helper = new ConnMgrA(ApplicationConfiguration.Connection);
                helper.Connect();

            }
            catch (Exception ex)
            {
                logger.Error("Error en la conexión al GPRS: " + ex.Message);
            }


            if (!RegistryService.IsApplicationLicenseInstalled())
            {
                logger.Info("INICIO 2-1");

                // Default outcome: if the dialog closes without ValidLicense firing, the
                // application exits.
                NextState = delegate { Application.Exit();  };

                var licensePresenter = new LicensePresenter(
                    DeviceService,
                    RegistryService,
                    LicenseService,
                    RestClientContext,
                    new LicenseView(ViewContext));

                // The handler only reassigns NextState, so the choice takes effect when NextState
                // is called after ShowDialog returns.
                licensePresenter.ValidLicense += (sender, e) => NextState = ValidLicenseState;

                try
                {
                    licensePresenter.View.ShowDialog();
                }
                finally
                {
                    // Disposes the presenter before NextState runs. If ShowDialog throws, the
                    // dispose still happens but NextState is not reached.
                    licensePresenter?.Dispose();
                }

                NextState();
            }
            else
            {
                logger.Info("INICIO 2-2");

                String valid = "";

                // Looks up the registry key under two spellings of the path. rk stays null only if
                // both lookups fail.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Pellavan");
                if (rk == null)
                {
                    rk = Registry.LocalMachine.OpenSubKey("Software\\Pellavan");
                }
                logger.Info("clave: " + rk);
                if (rk != null) 
                { 
                    logger.Info("INICIO 3-1");
                    // Logs only whether a License value exists and writes asterisks in place of
                    // the key itself.
                    logger.Info("License: " + (rk.GetValue("License") != null ? "****" : ""));
                    GlobalVar.LicenseKey = rk.GetValue("License").ToString();

                    var laserDevice = rk.GetValue("LaserDevice");
                    logger.Info("Laser Device: " + laserDevice);
                    if(laserDevice != null)
                    {
                        // LaserDevice is true only when the stored value's text is exactly "1". A
                        // value of "0" or any other text gives false, as does a missing value.
                        GlobalVar.LaserDevice = laserDevice.ToString().Equals("1");
                    }
                    else
                    {
                        GlobalVar.LaserDevice = false;
                    }
                    // The license key becomes the REST password, so the validation call below
                    // authenticates with it.
                    RestClientContext.Password = GlobalVar.LicenseKey;
                    logger.Info("ID Terminal: " + DeviceService.getDeviceId());
                    valid = RestClientFactory.Create().CallRestValidate();

                    // The validation result selects the screen. The exact string "Error 500"
                    // reopens license entry and "OK" goes to login. Any other string, such as a
                    // server warning, is shown as the message of the no-access form.
                    if (valid == "Error 500")
                    {
                        logger.Info("INICIO 4-1 Licencia Incorrecta");
                        var licensePresenter = new LicensePresenter(
                            DeviceService,
                            RegistryService,
                            LicenseService,
                            RestClientContext,
                            new LicenseView(ViewContext));

                        // Hands the rejected key to the presenter as StoredLicense before the
                        // license screen runs.
                        licensePresenter.StoredLicense = RestClientContext.Password;

                        MvpApplication.Run(licensePresenter);

                    } else if (valid == "OK")
                    {
                        // Login runs as the main form with the same RestClientContext, which now
                        // carries the endpoint and password set above.
                        logger.Info("INICIO 4-2 Login");
                        var loginPresenter = new LoginPresenter(ViewContext, RestClientContext, RestClientFactory, DeviceService, syncDB, new LoginView(ViewContext));
                        MvpApplication.Run(loginPresenter);
                    }
                    else
                    {
                        logger.Info("INICIO 4-3 Warning");
                        Form noAccessForm = new NoAccessAPIForm(ViewContext)
                        {
                            Message = valid
                        };

                        MvpApplication.Run(noAccessForm);
                    }
                }
                else
                {

                    // No registry key was found. License entry then runs as the main form through
                    // MvpApplication.Run, unlike the modal dialog used when the registry service
                    // reports no license.
                    logger.Info("INICIO 3-2");

                    var licensePresenter = new LicensePresenter(
                        DeviceService,
                        RegistryService,
                        LicenseService,
                        RestClientContext,
                        new LicenseView(ViewContext));

                    MvpApplication.Run(licensePresenter);
                }
            }
        }

        /// <summary>
        /// Reached only through NextState after ValidLicense fired. It builds the same login
        /// presenter as the "OK" path, taking the services from the stored context because it runs
        /// outside Run's local variables.
        /// </summary>
        private void ValidLicenseState()
        {
            logger.Info("INICIO LOGIN viniendo de LicensePresenter");
            RestClientContext restClientContext = _context.RestClientContext;
            IRestClientFactory restClientFactory = _context.RestClientFactory;
            SyncDB syncDB = _context.SyncDB;
            IDeviceService DeviceService = _context.DeviceService;
            ViewContext ViewContext = _viewContext;

            var loginPresenter = new LoginPresenter(ViewContext, restClientContext, restClientFactory, DeviceService, syncDB, new LoginView(ViewContext));
            MvpApplication.Run(loginPresenter);
        }

        private static void OnDevicePowerDown()
        {
        }

        private static void OnDevicePowerUp()
        {
        }
    }

}
