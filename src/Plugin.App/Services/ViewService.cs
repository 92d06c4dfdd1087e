/*
 * Opens the widget window on the WPF dispatcher thread: it resolves the window from the SDK
 * container, shows it and then publishes true on WidgetOpenStatus.
 */
using System.Windows;
using Autofac;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.View.Widget;

namespace Plugin.App.Services
{
    public class ViewService : IViewService
    {
        public void ShowWidget()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Sdk.Wpf.PluginContext.Container.Resolve<WidgetView>().Show();
                RxWindowHelper.WidgetOpenStatus.OnNext(true);
            });
        }
    }
}
