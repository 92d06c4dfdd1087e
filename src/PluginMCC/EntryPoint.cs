/*
 * Host entry point that builds the plugin when the host loads it and tears it down on Dispose. The
 * constructor initialises the WPF application, then builds the container in one chain. The chain
 * scans this assembly for workers, handlers, screens, services and payment processors, adds the
 * configurations, and builds. It then hands the container to the WPF locator, creates eagerly
 * marked components and runs the FrontPlugin. Dispose stops the services, disposes the container,
 * then the shared subscription, and finally flushes logging. Each step is guarded on its own, so
 * one failure still lets the later steps run.
 */
using System;
using System.Reflection;
using System.Windows;
using Autofac;
using Autofac.Features.ResolveAnything;
using MessageQueue.RabbitMq;
using Plugin.App.Models.Notification;
using Plugin.App.Services;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Extensions.Container;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Wpf.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;

namespace Plugin
{
  [PluginLicenseModuleId(GeneralConstantsService.PluginLicense)]
  public class EntryPoint
    : Resto.Front.Api.IFrontPlugin
  {
    #region Поля

    /// <summary>
    /// Shared by the worker, handler and payment-processor registrations and by RunPlugin; disposed
    /// last in Dispose, after the container.
    /// </summary>
    private readonly System.Reactive.Disposables.CompositeDisposable _subscription =
      new System.Reactive.Disposables.CompositeDisposable();

    private readonly IContainer _container;

    /// <summary>
    /// Kept so its GetTags can feed the logger during the build and its Stop can run on Dispose.
    /// </summary>
    private readonly Sdk.Interfaces.IFrontPlugin _frontPlugin;

    #endregion

    public EntryPoint()
    {
      try
      {
        // This assembly is the one every Register/AddAndRegister call below scans.
        var currentAssembly = Assembly.GetExecutingAssembly();
        System.Windows.Application.Current.Initialize();

        _frontPlugin = new FrontPlugin();

        // All registrations come before Build(). Everything after Build() works on the finished
        // container: the locator, lifetime scope, precreation and finally RunPlugin.
        _container = new ContainerBuilder().AddIiko()
          .AddLogger(() => new LoggerConfiguration(), _frontPlugin.GetTags)
          .AddAndRegisterWorkers(currentAssembly, _subscription)
          .AddAndRegisterHandlers(currentAssembly, _subscription)
          .AddGeneralConstantsService<GeneralConstantsService>()
          .RegisterScreens(currentAssembly)
          .RegisterServices(currentAssembly)
          .AddAndRegisterPaymentProcessors(currentAssembly, _subscription)
          .AddPluginConfigurations(_frontPlugin)
          .Build()
          .SetContainerToLocator(Sdk.Wpf.PluginContext.SetContainer)
          .SetReactiveLifetimeScope()
          .CreateAllWithPrecreationAttribute()
          .RunPlugin(_frontPlugin, _subscription);
      }
      catch (Exception e)
      {
        // The exception is logged through the host log and not rethrown, so a failed build does
        // not surface as a constructor failure to the host.
        PluginContext.Log.Error(e.Message, e);
      }

    }

    public void Dispose()
    {
      try
      {
        // An InvalidComObjectException during shutdown is logged only as a warning; any other
        // exception is logged as an error, and disposal continues either way.
        _frontPlugin.Stop(_container);
      }
      catch (System.Runtime.InteropServices.InvalidComObjectException ex)
      {
        PluginContext.Log.Warn(ex.Message);
      }
      catch (System.Exception ex)
      {
        PluginContext.Log.Error(ex.Message, ex);
      }

      try
      {
        _container.Dispose();
      }
      catch (System.Runtime.InteropServices.InvalidComObjectException ex)
      {
        PluginContext.Log.Warn(ex.Message);
      }
      catch (System.Exception ex)
      {
        PluginContext.Log.Error(ex.Message, ex);
      }

      try
      {
        _subscription.Dispose();
      }
      catch (System.Runtime.InteropServices.InvalidComObjectException ex)
      {
        PluginContext.Log.Warn(ex.Message);
      }
      catch (System.Exception ex)
      {
        PluginContext.Log.Error(ex.Message, ex);
      }

      // Flushes the static Serilog logger before the final message goes to the host log.
      Log.CloseAndFlush();

      PluginContext.Log.Info("Plugin stopped.");
    }
  }
}
