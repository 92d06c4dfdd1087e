/*
 * One dish line of an order: position, product, name, modifications, count, unit, price and a
 * checked flag. ReactiveUI.Fody rewrites each [Reactive] auto-property at build time so that
 * setting it raises change notifications through ReactiveObject.
 */
using System;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Plugin.App.Models
{
    public class OrderDishDto: ReactiveObject
    {
        [Reactive]
        public Guid PositionId { get; set; }

        [Reactive]
        public Guid ProductId { get; set; }

        [Reactive]
        public bool IsCheckedDish { get; set; }

        [Reactive]
        public string NameDish { get; set; }

        [Reactive]
        public string Modifications { get; set; }

        [Reactive]
        public decimal Count { get; set; }

        [Reactive]
        public string MeasuringUnitName { get; set; }

        [Reactive]
        public decimal Price { get; set; }
    }
}
