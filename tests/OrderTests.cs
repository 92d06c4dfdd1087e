/*
 * Checks the order events that the plug-in publishes through RxPluginEventHelper: status changes
 * relayed from host order changes, and order view navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Xunit;

namespace Plugin.Tests
{
    public class OrderTests
    {
        [Fact]
        public void HostOrderChangesBecomeOrderEventsUntilStop()
        {
            using (var plugin = new Plugin().Start())
            {
                var events = new List<EntityOrderListEvent>();
                using (RxPluginEventHelper.ChangeOrderStatusEvent.Subscribe(events.Add))
                {
                    var first = new DeliveryOrder { Status = DeliveryStatus.New };
                    var second = new DeliveryOrder { Status = DeliveryStatus.Cancelled };
                    plugin.Host.ChangeOrder(first, EntityEventType.Created);
                    // The same order's status changes before the update, so the event is expected
                    // to carry OnWay, the status read when the change is raised.
                    first.Status = DeliveryStatus.OnWay;
                    plugin.Host.ChangeOrder(first, EntityEventType.Updated);
                    plugin.Host.ChangeOrder(second, EntityEventType.Removed);
                    // The test expects no event for the Created change raised after Stop, only the
                    // three raised before it.
                    plugin.FrontPlugin.Stop(plugin.Container);
                    plugin.Host.ChangeOrder(second, EntityEventType.Created);

                    // Host Created, Updated and Removed are expected as Added, Updated and
                    // Removed, each with the DeliveryOrderStatus of the same name as the host
                    // status.
                    Assert.Equal(new (Guid, OrderListEventType, DeliveryOrderStatus?)[]
                        {
                            (first.Id, OrderListEventType.Added, DeliveryOrderStatus.New),
                            (first.Id, OrderListEventType.Updated, DeliveryOrderStatus.OnWay),
                            (second.Id, OrderListEventType.Removed, DeliveryOrderStatus.Cancelled)
                        },
                        events.Select(q => (q.OrderStatusInfo.OrderId, q.EventType, q.OrderStatusInfo.Status)));
                }
            }
        }

        [Fact]
        public void NavigateOrderViewCarriesAllItsValues()
        {
            var order = new DeliveryOrder();
            var cause = new DeliveryCancelCauseDto { Name = "Нет блюда" };
            var views = new List<EntityPluginViewEvent<IDeliveryOrder>>();
            // The subscription ends right after the call, so NavigateOrderView must raise its
            // event during the call; Single then checks there is exactly one event.
            using (RxPluginEventHelper.ChangeOrderView.Subscribe(views.Add))
                order.NavigateOrderView(OrderViewState.NoDishCause, cause, 42, "comment");

            var view = views.Single();
            // Assert.Same checks that the order and the cause reach the event as the same objects,
            // not copies.
            Assert.Same(order, view.Entity);
            Assert.Equal(OrderViewState.NoDishCause, view.State);
            Assert.Same(cause, view.CancelCause);
            Assert.Equal(42, view.Height);
            Assert.Equal("comment", view.Comment);
        }
    }
}
