/*
 * Registers the application's production services with the Ninject kernel, each in singleton
 * scope, so every consumer shares one configuration, data store factory, event bus and service
 * instance. Configuration and the profile cache are loaded from their files when first resolved.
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
	public class DefaultModule : ninject.Modules.NinjectModule
	{
		public override void Load()
		{
			this.Bind <ApplicationRuntimeContext > ().ToSelf().InSingletonScope();
			this.Bind<ViewContext>().ToSelf().InSingletonScope();
			this.Bind<IApplicationConfiguration>().ToMethod(context =>
			{
				var configuration = new ApplicationConfigurationFile();
				configuration.Load("BelleVia.config");
				return configuration;
			}).InSingletonScope();
			// Resolves the configuration singleton, so this element comes from the same loaded
			// BelleVia.config.
			this.Bind<GlobalizationConfigurationElement>().ToMethod(context => context.Kernel.Get<IApplicationConfiguration> ().Globalization).InSingletonScope ();
			// The cache loads Config.dat during first resolution, so a read failure surfaces at
			// that point.
			this.Bind<IApplicationProfileCache>().ToMethod(context =>
			{
				IApplicationProfileCache cache = new ApplicationProfileCacheFile("Config.dat");
				cache.Load();
				return cache;
			}).InSingletonScope();
			// No IDataStoreInitializer is bound in this module, so GetAll passes only initializers
			// registered by other modules, which may be none.
			this.Bind<IDataStoreFactory>().To<DataStoreFactory>().InSingletonScope().WithConstructorArgument("unqualifiedPath", "PellavanAC.sdf").WithConstructorArgument("password", "<database-password>").WithConstructorArgument("initializers", context => context.Kernel.GetAll<IDataStoreInitializer>());
			this.Bind<IDaoFactory>().To<DaoFactory>().InSingletonScope();
			this.Bind<RestClientContext>().ToSelf().InSingletonScope();
			// Real REST client and device service implementations are used here.
			this.Bind<IRestClientFactory>().To<RestClientFactory>().InSingletonScope();
			this.Bind<IEventBus>().To<EventBus>().InSingletonScope();
			this.Bind<IRegistryService>().To<RegistryService>().InSingletonScope();
			this.Bind<IDeviceService>().To<DeviceService>().InSingletonScope();
			this.Bind<ILicenseService>().To<LicenseService>().InSingletonScope();
			this.Bind<BelleVia.Data.SyncDB>().ToSelf().InSingletonScope();
			this.Bind<CultureRepository>().ToSelf().InSingletonScope();
			this.Bind<ILocalizableResourceFactory>().To<LocalizableResourceFactory>().InSingletonScope();
		}
	}
}
