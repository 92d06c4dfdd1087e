/*
 * Delivery order states; OrderService converts host DeliveryStatus into them by member name.
 */
namespace Plugin.App.Enums
{
    public enum DeliveryOrderStatus
    {
        Unconfirmed,
        New,
        Waiting,
        OnWay,
        Delivered,
        Closed,
        Cancelled
    }
}
