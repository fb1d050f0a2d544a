/*
 * Binds every service the application resolves, each in singleton scope, so one kernel shares one
 * instance of each. It matches DefaultModule except that it registers two data store initializers
 * and swaps in fake REST client and device service implementations.
 */
using Ninject;
using BelleVia.Configuration;
using BelleVia.Data;
using BelleVia.Data.Initializers;
using BelleVia.Events;
using BelleVia.Globalization;
using BelleVia.Localization;
using BelleVia.Runtime;
using BelleVia.Service;
using BelleVia.Ui.Views;

using ninject = Ninject;

namespace BelleVia.Modules
{
	public class AcceptanceModule : ninject.Modules.NinjectModule
	{
		public override void Load()
		{
			this.Bind <ApplicationRuntimeContext > ().ToSelf().InSingletonScope();
			this.Bind<ViewContext>().ToSelf().InSingletonScope();
			// Singleton scope means BelleVia.config is read only once, when first resolved.
			this.Bind<IApplicationConfiguration>().ToMethod(context =>
			{
				var configuration = new ApplicationConfigurationFile();
				configuration.Load("BelleVia.config");
				return configuration;
			}).InSingletonScope();
			// Reads the element from the configuration singleton, so it reflects the single load
			// of BelleVia.config.
			this.Bind<GlobalizationConfigurationElement>().ToMethod(context => context.Kernel.Get<IApplicationConfiguration> ().Globalization).InSingletonScope ();
			this.Bind<IApplicationProfileCache>().ToMethod(context =>
			{
				// The profile cache is loaded from Config.dat once, on first resolution, and that
				// loaded instance is reused afterwards.
				IApplicationProfileCache cache = new ApplicationProfileCacheFile("Config.dat");
				cache.Load();
				return cache;
			}).InSingletonScope();
			this.Bind<IDataStoreInitializer>().To<ClearDataInitializer>().InSingletonScope();
			this.Bind<IDataStoreInitializer>().To<AddDataInitializer>().InSingletonScope();
			// The initializers argument is a callback, so the initializer set is resolved when the
			// factory is built rather than when the module loads.
			this.Bind<IDataStoreFactory>().To<DataStoreFactory>().InSingletonScope().WithConstructorArgument("unqualifiedPath", "PellavanAC.sdf").WithConstructorArgument("password", "<database-password>").WithConstructorArgument("initializers", context => context.Kernel.GetAll<IDataStoreInitializer>());
			this.Bind<IDaoFactory>().To<DaoFactory>().InSingletonScope();
			this.Bind<RestClientContext>().ToSelf().InSingletonScope();
			// A fake REST client factory replaces the real one, keeping this configuration from
			// needing the remote service.
			this.Bind<IRestClientFactory>().To<FakeRestClientFactory>().InSingletonScope();
			this.Bind<IEventBus>().To<EventBus>().InSingletonScope();
			this.Bind<IRegistryService>().To<RegistryService>().InSingletonScope();
			// The fake device service receives fixed values for both the serial number and the
			// registry device id.
			this.Bind<IDeviceService>().To<FakeDeviceService>().InSingletonScope().WithConstructorArgument("deviceSerialNumber", "1331930051").WithConstructorArgument("registryDeviceId", "1331930051");
			this.Bind<ILicenseService>().To<LicenseService>().InSingletonScope();
			this.Bind<BelleVia.Data.SyncDB>().ToSelf().InSingletonScope();
			this.Bind<CultureRepository>().ToSelf().InSingletonScope();
			this.Bind<ILocalizableResourceFactory>().To<LocalizableResourceFactory>().InSingletonScope();
		}
	}
}
