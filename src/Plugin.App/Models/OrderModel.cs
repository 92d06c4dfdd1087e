/*
 * Reactive model of one delivery order: its status, sum, payment and delivery details, timing
 * values and dish lines. Every [Reactive] property raises a change notification when it is set, so
 * observers see each assignment.
 */
using System;
using System.Collections.ObjectModel;
using Plugin.App.Enums;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.Data.Organization;

namespace Plugin.App.Models
{
    public class OrderModel: ReactiveObject
    {
        [Reactive]
        public DeliveryOrderStatus Status { get; set; }

        [Reactive]
        public decimal OrderSum { get; set; }

        [Reactive]
        public bool IsPaymentOrder { get; set; }

        [Reactive]
        public OrderServiceTypes DeliveryType { get; set; }

        [Reactive]
        public Uri DeliverySource { get; set; }

        [Reactive]
        public bool IsOwnDelivery { get; set; }

        [Reactive]
        public DateTime CreateTimeOrder { get; set; }

        [Reactive]
        public string DeliveryZone { get; set; }

        [Reactive]
        public string Comment { get; set; }

        [Reactive]
        public int OrderNumber { get; set; }

        [Reactive]
        public TimeSpan Duration { get; set; }

        [Reactive]
        public int StepTimeTransfer { get; set; }

        [Reactive]
        public Guid OrderId { get; set; }

        [Reactive]
        public ObservableCollection<OrderDishDto> DishList { get; set; }

        [Reactive]
        public TimeSpan TimeTransfer { get; set; }

        [Reactive]
        public DateTime ExpectedDeliverTime { get; set; }

        /// <summary>
        /// The dish list starts empty rather than null, so callers can add items right away.
        /// Replacing the whole collection also notifies observers because the property is reactive,
        /// while adding items raises the collection's own events.
        /// </summary>
        public OrderModel()
        {
            DishList = new ObservableCollection<OrderDishDto>();
        }
    }
}
