/*
 * Relays iikoFront delivery order changes into the plug-in's order status events. Start subscribes
 * OrderChanged to the host's DeliveryOrderChanged stream, and Stop disposes that subscription, so
 * no events follow Stop. Each change converts the host event type through a fixed table and the
 * host status by member name, then passes the order id, event type and status to
 * ChangeOrderStatus.
 */
using System;
using System.Collections.Generic;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Services
{
    public class OrderService : IOrderService
    {
        private readonly Resto.Front.Api.INotificationService _notificationService;

        /// <summary>
        /// The table covers all three EntityEventType values. An event type with no key here would
        /// make the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<EntityEventType, OrderListEventType> _eventTypes =
            new Dictionary<EntityEventType, OrderListEventType>
            {
                { EntityEventType.Created, OrderListEventType.Added },
                { EntityEventType.Updated, OrderListEventType.Updated },
                { EntityEventType.Removed, OrderListEventType.Removed }
            };

        private IDisposable _subscription;

        public OrderService(Resto.Front.Api.INotificationService notificationService)
        {
            _notificationService = notificationService;
        }

        public void Start()
        {
            _subscription = _notificationService.DeliveryOrderChanged.Subscribe(OrderChanged);
        }

        private void OrderChanged(EntityChangedEventArgs<IDeliveryOrder> eventArgs)
        {
            // The status is read when the event is raised and converted by name. For example,
            // DeliveryStatus.OnWay gives "OnWay", which becomes DeliveryOrderStatus.OnWay. A host
            // status with no member of the same name makes Enum.Parse throw ArgumentException.
            eventArgs.Entity.Id.ChangeOrderStatus(_eventTypes[eventArgs.EventType],
                (DeliveryOrderStatus)Enum.Parse(typeof(DeliveryOrderStatus), eventArgs.Entity.Status.ToString()));
        }

        public void Stop()
        {
            // The null check lets Stop run before Start without error.
            _subscription?.Dispose();
        }
    }
}
