/*
 * Bundles the shared services that views use and tracks the most recent status published on the
 * event bus. The constructor subscribes to status-changed events. LastStatusType therefore starts
 * as Stopped, and each later event overwrites it.
 */
using BelleVia.Configuration;
using BelleVia.Data;
using BelleVia.Events;
using BelleVia.Globalization;
using BelleVia.Localization;

namespace BelleVia.Ui.Views {
	public class ViewContext {
		private readonly IApplicationConfiguration _applicationConfiguration;
		private readonly IApplicationProfileCache _applicationProfileCache;
		private readonly IEventBus _eventBus;
		private readonly IDaoFactory _daoFactory;
		private readonly CultureRepository _cultureRepository;
		private readonly ILocalizableResourceFactory _localizableResourceFactory;
		/// <summary>
		/// Changed only by OnStatusChanged; it stays Stopped until the first status event arrives.
		/// </summary>
		private StatusTypes _lastStatusType;

		public IApplicationConfiguration ApplicationConfiguration {
			get { return _applicationConfiguration; }
		}

		public IApplicationProfileCache ApplicationProfileCache {
			get { return _applicationProfileCache; }
		}

		public IEventBus EventBus {
			get { return _eventBus; }
		}

		public IDaoFactory DaoFactory {
			get { return _daoFactory; }
		}

		public CultureRepository CultureRepository {
			get { return _cultureRepository; }
		}

		public ILocalizableResourceFactory LocalizableResourceFactory {
			get { return _localizableResourceFactory; }
		}

		public StatusTypes LastStatusType {
			get { return _lastStatusType; }
		}

		public ViewContext(IApplicationConfiguration applicationConfiguration, IApplicationProfileCache applicationProfileCache, IEventBus eventBus, IDaoFactory daoFactory, CultureRepository cultureRepository, ILocalizableResourceFactory localizableResourceFactory) {
			_applicationConfiguration = applicationConfiguration;
			_applicationProfileCache = applicationProfileCache;
			_eventBus = eventBus;
			_daoFactory = daoFactory;
			_cultureRepository = cultureRepository;
			_localizableResourceFactory = localizableResourceFactory;
			_lastStatusType = StatusTypes.Stopped;
			// The handler is a virtual method, so a subclass override receives these events
			// instead.
			_eventBus.Register<StatusChangedEventData>(OnStatusChanged);
		}

		/// <summary>
		/// Keeps only the latest value; earlier statuses are discarded.
		/// </summary>
		protected virtual void OnStatusChanged(StatusChangedEventData e) {
			_lastStatusType = e.Value;
		}
	}
}
