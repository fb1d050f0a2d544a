/*
 * Drives the sessions screen. The constructor subscribes to four view events, and OnLoad fills the
 * view from the local database. The other three handlers pass the same context, device service,
 * REST objects and SyncDB on to the next screen, then close this one. ReadEvents opens its own
 * connection with the table adapter's connection string, reads every session, then runs one gate
 * query per session on that connection. The chosen gates leave the screen through
 * GlobalVar.SelectedAccessPoints, which EntradaForm reads after it is shown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Windows.Forms;
using log4net;
using BelleVia.Data;
using BelleVia.Domain.ViewModels;
using BelleVia.PellavanACDataSetTableAdapters;
using BelleVia.Ui.Views;

namespace BelleVia.Ui.Presenters
{
    /// <summary>
    /// The sessions screen: the events, sessions and gates of the local database, and the way on to
    /// access control, the settings or back to the login.
    /// </summary>
    public class EventPresenter : Presenter<IEventView>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(EventPresenter));
        private readonly ViewContext _context;
        private readonly IDeviceService _deviceService;
        private readonly RestClientContext _restClientContext;
        private readonly IRestClientFactory _restClientFactory;
        private readonly SyncDB _syncDB;

        public EventPresenter(ViewContext context, IDeviceService deviceService, RestClientContext restClientContext,
            IRestClientFactory restClientFactory, SyncDB syncDB, IEventView eventView)
            : base(eventView)
        {
            _context = context;
            _deviceService = deviceService;
            _restClientContext = restClientContext;
            _restClientFactory = restClientFactory;
            _syncDB = syncDB;
            // The handlers are attached once, here; none is removed in this class.
            View.Load += OnLoad;
            View.EntradaSelected += OnEntradaSelected;
            View.ShowConfiguration += OnShowConfiguration;
            View.BackMenuItem += OnBackMenuItem;
        }

        private void OnLoad(object sender, EventArgs e)
        {
            try
            {
                // Only SqlCeException is caught: the view then gets no events, only the database
                // message, and any other exception propagates.
                View.ShowEvents(ReadEvents());
            }
            catch (SqlCeException ex)
            {
                logger.Error("Error al leer los eventos de la BD", ex);
                View.ShowMessage(ex.Message, "Error en BD", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// One item per ca_evento row (a session), with the gates of that session. Sessions of one
        /// event are kept together, because the view draws an event's header when the id changes.
        /// </summary>
        private List<EventViewModel> ReadEvents()
        {
            // Each item is paired with its idSesion, because the item's Id holds idEvento and the
            // gate query needs both.
            var sessions = new List<KeyValuePair<EventViewModel, int>>();
            // A fresh connection for this read only, closed by the using block once the gates are
            // loaded.
            using (var connection = new SqlCeConnection(new ca_eventoTableAdapter().Connection.ConnectionString))
            {
                connection.Open();
                using (SqlCeResultSet resultSet = EventDao.FindAll(connection))
                {
                    while (resultSet.Read())
                    {
                        var session = new EventViewModel
                        {
                            Id = resultSet.GetInt32(resultSet.GetOrdinal("idEvento")),
                            EventTitle = resultSet.GetString(resultSet.GetOrdinal("tituloEvento")),
                            SessionName = resultSet.GetString(resultSet.GetOrdinal("nombreSesion")),
                            SessionDate = resultSet.GetString(resultSet.GetOrdinal("fechaSesion"))
                        };
                        sessions.Add(new KeyValuePair<EventViewModel, int>(session, resultSet.GetInt32(resultSet.GetOrdinal("idSesion"))));
                    }
                }

                // Gates are read after the session result set is disposed, one Constant.SelectPA
                // query per session with @idEvento and @idSesion, each gate tagged with both ids.
                foreach (var session in sessions)
                {
                    using (var command = new SqlCeCommand(Constant.SelectPA, connection))
                    {
                        command.Parameters.Add("@idEvento", session.Key.Id);
                        command.Parameters.Add("@idSesion", session.Value);
                        using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.Scrollable))
                        {
                            while (resultSet.Read())
                            {
                                session.Key.AccessPoints.Add(new AccessPointViewModel
                                {
                                    Id = resultSet.GetInt32(resultSet.GetOrdinal("idPuntoAcceso")),
                                    Name = resultSet.GetString(resultSet.GetOrdinal("nombre")),
                                    EventId = session.Key.Id,
                                    SessionId = session.Value
                                });
                            }
                        }
                    }
                }
            }
            // GroupBy keeps groups in the order their first item appears and items in their read
            // order, so event ids 1, 2, 1 come out as 1, 1, 2.
            return sessions.Select(s => s.Key).GroupBy(s => s.Id).SelectMany(g => g).ToList();
        }

        /// <summary>
        /// "Control Acceso": the checked gates become the selection EntradaForm validates against.
        /// </summary>
        private void OnEntradaSelected(object sender, EventArgs e)
        {
            List<AccessPointViewModel> selected = View.SelectedAccessPoints.ToList();
            // With no gate checked the user gets a message and stays on this screen.
            if (selected.Count == 0)
            {
                View.ShowMessage(View.ResourceSet.GetString("EVENTS_SELPUERTA"), View.ResourceSet.GetString("EVENTS_SELEVENTO"),
                                 MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }

            GlobalVar.SelectedAccessPoints = selected;
            // The next form is shown before this view closes, and it receives the same shared
            // objects.
            new EntradaForm(_context, _deviceService, _restClientContext, _restClientFactory, _syncDB).Show();
            View.Close();
        }

        private void OnShowConfiguration(object sender, EventArgs e)
        {
            new ConfigForm(_context, _restClientContext, _restClientFactory, _deviceService, _syncDB).Show();
            View.Close();
        }

        private void OnBackMenuItem(object sender, EventArgs e)
        {
            // Back builds a fresh LoginPresenter with a new LoginView.
            var loginPresenter = new LoginPresenter(_context, _restClientContext, _restClientFactory, _deviceService, _syncDB, new LoginView(_context));
            loginPresenter.View.Show();
            View.Close();
        }
    }
}
