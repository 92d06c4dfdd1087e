/*
 * Event published on ChangeOrderStatusEvent, saying what happened and to which order status.
 */
using Plugin.App.Enums;

namespace Plugin.App.Models
{
    public class EntityOrderListEvent
    {
        public OrderListEventType EventType { get; set; }
        public EntityOrderStatus OrderStatusInfo { get; set; }
    }
}
