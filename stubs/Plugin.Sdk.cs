// Stand-in for the maker's plug-in SDK (Plugin.Sdk), not served: the calls that EntryPoint, FrontPlugin
// and the services make. Calls with nothing to act on in this plug-in return what they were given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using System.Xml.Serialization;
using Autofac;
using LazyCache;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Serilog;
using IFrontPlugin = Plugin.Sdk.Interfaces.IFrontPlugin;

namespace Plugin.Sdk.Interfaces
{
    public interface IFrontPlugin : IDisposable
    {
        void Configuration(ContainerBuilder builder);
        void Run(IContainer container, CompositeDisposable subscription);
        void Stop(IContainer container);
        Dictionary<string, string> GetTags(IComponentContext context);
    }

    public interface IGeneralConstantsService
    {
    }
}

namespace Plugin.Sdk.Services
{
    public abstract class BaseConfigurationService<T> where T : class
    {
        private readonly IPluginIntegrationService _integrationService;
        private readonly IAppCache _appCache;
        private readonly ILogger _logger;

        protected BaseConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache, ILogger logger)
        {
            _integrationService = integrationService;
            _appCache = appCache;
            _logger = logger;
        }

        protected abstract T GetDefaultConfig();
        protected abstract string BaseConfigFileName { get; }
        protected abstract string ConfigFileName { get; }

        public T Get()
        {
            var folder = _integrationService.GetConfigsDirectoryPath();
            return _appCache.GetOrAdd(Path.Combine(folder, ConfigFileName), () => Read(folder));
        }

        private T Read(string folder)
        {
            var serializer = new XmlSerializer(typeof(T));
            var path = Path.Combine(folder, ConfigFileName);
            if (File.Exists(path))
            {
                using (var stream = File.OpenRead(path))
                    return (T)serializer.Deserialize(stream);
            }

            var config = GetDefaultConfig();
            using (var stream = File.Create(Path.Combine(folder, BaseConfigFileName)))
                serializer.Serialize(stream, config);
            _logger.Warning("{Path} not found, the default settings are used", path);
            return config;
        }
    }
}

namespace Plugin.Sdk.Extensions
{
    public static class StringExtensions
    {
        public static Guid ToGuid(this string value) => Guid.TryParse(value, out var id) ? id : Guid.Empty;
    }
}

namespace Plugin.Sdk.Extensions.Builder
{
    public static class ContainerBuilderExtensions
    {
        public static ContainerBuilder AddIiko(this ContainerBuilder builder)
        {
            builder.Register(_ => PluginContext.Operations).As<IOperationService>().ExternallyOwned();
            builder.Register(_ => PluginContext.Notifications).As<INotificationService>().ExternallyOwned();
            builder.Register(_ => PluginContext.Integration).As<IPluginIntegrationService>().ExternallyOwned();
            return builder;
        }

        public static ContainerBuilder AddLogger(this ContainerBuilder builder, Func<LoggerConfiguration> create,
            Func<IComponentContext, Dictionary<string, string>> tags)
        {
            builder.Register(ctx => Log.Logger = tags(ctx)
                    .Aggregate(create(), (config, tag) => config.Enrich.WithProperty(tag.Key, tag.Value))
                    .CreateLogger())
                .As<ILogger>().SingleInstance();
            return builder;
        }

        public static ContainerBuilder AddAndRegisterWorkers(this ContainerBuilder builder, Assembly assembly,
            CompositeDisposable subscription) => builder;

        public static ContainerBuilder AddAndRegisterHandlers(this ContainerBuilder builder, Assembly assembly,
            CompositeDisposable subscription) => builder;

        public static ContainerBuilder AddAndRegisterPaymentProcessors(this ContainerBuilder builder, Assembly assembly,
            CompositeDisposable subscription) => builder;

        public static ContainerBuilder AddGeneralConstantsService<T>(this ContainerBuilder builder)
            where T : IGeneralConstantsService
        {
            builder.RegisterType<T>().As<IGeneralConstantsService>().SingleInstance();
            return builder;
        }

        public static ContainerBuilder RegisterScreens(this ContainerBuilder builder, Assembly assembly)
        {
            foreach (var type in LoadableTypes(assembly).Where(q => q.Name.EndsWith("View")))
                builder.RegisterType(type).AsSelf();
            return builder;
        }

        public static ContainerBuilder RegisterServices(this ContainerBuilder builder, Assembly assembly)
        {
            foreach (var type in LoadableTypes(assembly).Where(q => !q.IsAbstract && q.BaseType != null
                         && q.BaseType.IsGenericType
                         && q.BaseType.GetGenericTypeDefinition() == typeof(BaseConfigurationService<>)))
                builder.RegisterType(type).As(type.BaseType).SingleInstance();
            return builder;
        }

        public static ContainerBuilder AddPluginConfigurations(this ContainerBuilder builder, IFrontPlugin plugin)
        {
            plugin.Configuration(builder);
            return builder;
        }

        // Views whose WPF base type this runtime can't load are left out.
        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(q => q != null);
            }
        }
    }
}

namespace Plugin.Sdk.Extensions.Container
{
    public static class ContainerExtensions
    {
        public static IContainer SetContainerToLocator(this IContainer container, Action<IContainer> set)
        {
            set(container);
            return container;
        }

        public static IContainer SetReactiveLifetimeScope(this IContainer container) => container;

        public static IContainer CreateAllWithPrecreationAttribute(this IContainer container) => container;

        public static IContainer RunPlugin(this IContainer container, IFrontPlugin plugin, CompositeDisposable subscription)
        {
            plugin.Run(container, subscription);
            return container;
        }
    }
}
