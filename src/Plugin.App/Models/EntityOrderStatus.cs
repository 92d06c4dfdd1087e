/*
 * Pairs an order id with an optional delivery status for order-list events.
 */
using System;
using Plugin.App.Enums;

namespace Plugin.App.Models
{
    public class EntityOrderStatus
    {
        public Guid OrderId { get; set; }
        public DeliveryOrderStatus? Status { get; set; }
    }
}
