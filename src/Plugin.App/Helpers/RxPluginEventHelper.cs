/*
 * Holds process-wide reactive subjects that carry order-view, order-status and widget-button
 * events between parts of the plugin, and helpers that publish to them. The subjects are static
 * and shared, so every subscriber in the process sees each value pushed by any caller.
 * ViewIsOrderChanged is the only one that replays a value: as a BehaviorSubject it hands each new
 * subscriber its latest value, which is false until something is pushed.
 */
using Plugin.App.Enums;
using Plugin.App.Models;
using System;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Helpers
{
    public static class RxPluginEventHelper
    {
        public static readonly ISubject<EntityPluginViewEvent<IDeliveryOrder>> ChangeOrderView = new Subject<EntityPluginViewEvent<IDeliveryOrder>>();

        public static readonly ISubject<EntityOrderListEvent> ChangeOrderStatusEvent = new Subject<EntityOrderListEvent>();

        public static readonly ISubject<bool> ViewIsOrderChanged = new BehaviorSubject<bool>(false);

        /// <summary>
        /// В зависимости от статуса заказа определяется состояние кнопки в виджете
        /// </summary>
        public static readonly ISubject<DeliveryOrderStatus> StatusToWidgetButton = new Subject<DeliveryOrderStatus>();

        public static void StatusButton(DeliveryOrderStatus deliveryOrderStatus)
        {
            StatusToWidgetButton.OnNext(deliveryOrderStatus);
        }

        /// <summary>
        /// Extension on an order id. If no status is passed, the event carries
        /// DeliveryOrderStatus.New, but an explicit null stays null.
        /// </summary>
        public static void ChangeOrderStatus(this Guid orderId, OrderListEventType eventType, DeliveryOrderStatus? status = DeliveryOrderStatus.New)
        {
            ChangeOrderStatusEvent.OnNext(new EntityOrderListEvent
            {
                OrderStatusInfo = new EntityOrderStatus {OrderId = orderId, Status = status},
                EventType = eventType
            });
        }

        public static void NavigateOrderView(this IDeliveryOrder order, OrderViewState state, DeliveryCancelCauseDto cancelCause = null, double height = default, string comment = null)
        {
            ChangeOrderView.OnNext(new EntityPluginViewEvent<IDeliveryOrder>(order, state, cancelCause, height, comment));
        }
    }
}
