/*
 * Signs a user in from the login view, either against locally configured credentials or through
 * the REST "validateUser" call, and on success opens the event screen. The constructor subscribes
 * to the view's Load and Authenticate events. OnLoad fills the fields from the saved profile
 * cache. OnAuthenticate sets the shared GlobalVar user flags and the RestClientContext credentials
 * that the EventPresenter it creates goes on to use. Only a successful remote login writes the
 * credentials back to the cache.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;
using BelleVia.Data;
using BelleVia.Ui.Views;
using Cursor = System.Windows.Forms.Cursor;

namespace BelleVia.Ui.Presenters
{
    public class LoginPresenter : Presenter<ILoginView>, ILoginPresenter
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LoginPresenter));
        private readonly ViewContext _context;
        private readonly RestClientContext _restClientContext;
        private readonly IRestClientFactory _restClientFactory;
        private readonly IDeviceService _deviceService;
        private readonly SyncDB _syncDB;
       
        public LoginPresenter(ViewContext context,RestClientContext restClientContext, IRestClientFactory restClientFactory,
            IDeviceService deviceService, SyncDB syncDB, ILoginView loginView)
            : base(loginView)
        {
            _context = context;
            _restClientContext = restClientContext;
            _restClientFactory = restClientFactory;
            _deviceService = deviceService;
            _syncDB = syncDB;
            // The view raises these events, so no other method on this presenter needs to be
            // called for the login flow to run.
            View.Load += OnLoad;
            View.Authenticate += OnAuthenticate;
        }
   
        private void OnLoad(object sender, EventArgs e)
        {
            Configuration.IApplicationProfileCache applicationProfileCache = _context.ApplicationProfileCache;
           
            // Fields are filled only when both cached values are present, so a cache holding just
            // a user name leaves the view unchanged.
            if (applicationProfileCache.Username != null && applicationProfileCache.Password != null)
            {
                View.Username = applicationProfileCache.Username;
                View.Password = applicationProfileCache.Password;
            }
        }

        /// <summary>
        /// Local credentials are checked first and the server is never contacted when they match.
        /// </summary>
        void OnAuthenticate(object sender, EventArgs e)
        {
            var username = View.Username.Trim();
            var password = View.Password.Trim(); 

            // Both sides are upper-cased, so the comparison ignores case: typed " admin " matches
            // a configured "Admin".
            var localUsername = _context.ApplicationConfiguration.LocalAuthentication.Username.Trim().ToUpper();
            var localPassword = _context.ApplicationConfiguration.LocalAuthentication.Password.Trim().ToUpper();

         
            try
            {
                EventPresenter eventPresenter;
                if (username.ToUpper().Equals(localUsername) && password.ToUpper().Equals(localPassword))
                {
                    // The local path leaves the profile cache untouched, so OnLoad will not
                    // prefill these credentials later.
                    GlobalVar.IsLocalUser = true;
                    GlobalVar.NombreUsuario = username;
                    eventPresenter = new EventPresenter(_context, _deviceService, _restClientContext, _restClientFactory, _syncDB, new EventView(_context));
                    eventPresenter.View.Show();
                }
                else
                {
                    // These context values are the credentials the client from _restClientFactory
                    // sends with the following call.
                    _restClientContext.UserEntity = username + "|";
                    _restClientContext.Password = Utils.GetMD5(password) + GlobalVar.LicenseKey;
                    
                     // With no cached environment, or a name missing from the configured
                     // endpoints, the endpoint already in the context stays in use.
                     if (_context.ApplicationProfileCache.Environment != null)
                     {
                         Configuration.RestApiEndpointConfigurationElement endpoint;
                         if (_context.ApplicationConfiguration.RestApi.Endpoints.TryGetByName(_context.ApplicationProfileCache.Environment,out endpoint))
                            _restClientContext.Endpoint = endpoint;
                     }

                    // Any reply starting with "Error" is a failure; any other reply is taken as
                    // the user's display name.
                    string response = _restClientFactory.Create().CallRest("validateUser");
                    if (!response.StartsWith("Error"))
                    {
                        GlobalVar.IsLocalUser = false;
                        GlobalVar.NombreUsuario = response;
                        // The trimmed typed values are cached so that OnLoad can prefill them on
                        // the next start.
                        _context.ApplicationProfileCache.Username = username;
                        _context.ApplicationProfileCache.Password = password;
                        _context.ApplicationProfileCache.Save();
                        eventPresenter = new EventPresenter(_context, _deviceService, _restClientContext, _restClientFactory, _syncDB, new EventView(_context));
                        eventPresenter.View.Show();

                    }
                    else if (response == "Error 500")
                    {
                        // Only the exact text "Error 500" means access denied; other "Error"
                        // replies fall through to the retry prompt.
                        MessageBox.Show(View.ResourceSet.GetString("LOGIN_ACCESO_DENEGADO_MENSAJE"),
                                        View.ResourceSet.GetString("LOGIN_ACCESO_DENEGADO_TITULO"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        var dialogResult = MessageBox.Show(
                        string.Format("{0}\n{1}", View.ResourceSet.GetString("NOACCESSAPI_FORM_SUBTITLE"), response),
                        View.ResourceSet.GetString("LOGIN_ACCESO_DENEGADO_TITULO"),
                        MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
                        // Retry simply returns, leaving the login view open with its fields
                        // intact; Cancel ends the application.
                        if (dialogResult == DialogResult.Cancel)
                            Application.Exit();
                    }
                   
                }
            }
            catch (Exception ex)
            {
                // Resets the cursor to the default pointer before any error box is shown.
                Cursor.Current = Cursors.Default;
                // Argument and external exceptions are shown and swallowed; any other exception is
                // shown and then thrown again as a new Exception whose message is the full
                // ToString text of the original, stack trace included.
                if (ex is ArgumentException)
                    MessageBox.Show(ex.Message, View.ResourceSet.GetString("ARGUMENT_EXCEPTION"));
                else if (ex is ExternalException)
                    MessageBox.Show(ex.Message, View.ResourceSet.GetString("EXTERNAL_EXCEPTION"));
                else
                {
                    MessageBox.Show(ex.Message);
                    throw new Exception(ex.ToString());
                }
            }

        }
        private void buttonExit_Click(object sender, EventArgs e)
        {
        }
    }
}
