/*
 * A service that is only started and stopped; OrderService relays host order changes while it
 * runs.
 */
namespace Plugin.App.Interfaces
{
    public interface IOrderService
    {
        void Start();
        void Stop();
    }
}
