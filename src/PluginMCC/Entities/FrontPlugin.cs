/*
 * Wires the plugin's services into the Autofac container, then starts and stops them as a group.
 * Configuration registers a single shared cache and the six services as single instances, so every
 * consumer resolves the same object. It also exposes two configuration objects that are read from
 * their configuration services on each resolve. Run and Stop resolve four of the services and call
 * their Start and Stop methods in a fixed order. GetTags supplies the logger tags.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;
using Autofac.Builder;
using LazyCache;
using MessageQueue.RabbitMq;
using Plugin.App.Enums;
using Plugin.App.Extensions;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Models.Notification;
using Plugin.App.Services;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;

namespace Plugin
{
  public class FrontPlugin : IFrontPlugin
  {
    public void Configuration(ContainerBuilder builder)
    {
      // One cache instance is handed to every component that asks for IAppCache, including the
      // configuration services that take it in their constructors.
      builder.Register(_ => new CachingService()).As<IAppCache>().SingleInstance();

       // No lifetime is given, so Autofac's default of one instance per dependency applies and
       // Get() runs again each time a PluginConfiguration is resolved.
       builder.Register(ctx => ctx.Resolve<BaseConfigurationService<PluginConfiguration>>()?.Get()).AsSelf();

       builder.Register(ctx => ctx.Resolve<BaseConfigurationService<PluginExtensionConfig>>()?.Get()).AsSelf();

      builder.RegisterType<MessageService>().As<IMessageService>().SingleInstance();

      builder.RegisterType<OrderService>().As<IOrderService>().SingleInstance();

      builder.RegisterType<CauseService>().As<ICauseService>().SingleInstance();

      builder.RegisterType<ViewService>().As<IViewService>().SingleInstance();

      builder.RegisterType<WidgetService>().As<IWidgetService>().SingleInstance();
      
      builder.RegisterType<NotificationService>().As<INotificationService>().SingleInstance();
    }

    /// <summary>
    /// Resolving each service here builds it on first use, so constructor work such as host event
    /// subscriptions happens at this point; start order is widget, cause, order, notification.
    /// </summary>
    public void Run(IContainer container, CompositeDisposable subscription)
    {
      container.Resolve<IWidgetService>().Start();
      container.Resolve<ICauseService>().Start();
      container.Resolve<IOrderService>().Start();
      container.Resolve<INotificationService>().Start();
    }

    /// <summary>
    /// Stops the services in a different order from Run: widget, order, cause, then notification.
    /// </summary>
    public void Stop(Autofac.IContainer container)
    {
      container.Resolve<IWidgetService>().Stop();
      container.Resolve<IOrderService>().Stop();
      container.Resolve<ICauseService>().Stop();
      container.Resolve<INotificationService>().Stop();
    }

    /// <summary>
    /// An empty dictionary means the logger is set up with no extra tags.
    /// </summary>
    public Dictionary<string, string> GetTags(IComponentContext context)
    {
      return new Dictionary<string, string>();
    }

    public void Dispose()
    {
    }
  }
}
