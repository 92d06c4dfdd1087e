/*
 * Shows the plug-in's widget window; ViewService does this on the WPF dispatcher.
 */
namespace Plugin.App.Interfaces
{
    public interface IViewService
    {
        void ShowWidget();
    }
}
