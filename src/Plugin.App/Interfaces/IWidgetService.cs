/*
 * Widget lifecycle contract with only Start and Stop.
 */
namespace Plugin.App.Interfaces
{
    public interface IWidgetService
    {
        void Start();
        void Stop();
    }
}
