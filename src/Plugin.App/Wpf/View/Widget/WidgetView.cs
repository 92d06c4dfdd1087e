/*
 * Widget window titled with the plug-in name. Closing it publishes false on WidgetOpenStatus,
 * which matches the true that ViewService publishes when the window opens.
 */
using System.Windows;
using Plugin.App.Helpers;
using Plugin.App.Services;

namespace Plugin.App.Wpf.View.Widget
{
    public class WidgetView : Window
    {
        public WidgetView()
        {
            Title = GeneralConstantsService.PluginName;
            Closed += (sender, args) => RxWindowHelper.WidgetOpenStatus.OnNext(false);
        }
    }
}
