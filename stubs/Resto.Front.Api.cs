// Stand-in for iikoFront's plug-in API (Resto.Front.Api): the host program is not served.
// Only the members that the plug-in calls; InMemoryHost.cs is the host that fills them.
using System;
using System.Collections.Generic;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
        public static IPluginIntegrationService Integration { get; set; }
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        IReadOnlyList<Data.Brd.IDeliveryCancelCause> GetDeliveryCancelCauses();
        Data.Organization.ITerminal GetHostTerminal();
        Data.Organization.IRestaurant GetHostRestaurant();
    }

    public interface INotificationService
    {
        IObservable<Data.Common.EntityChangedEventArgs<Data.Brd.IDeliveryCancelCause>> DeliveryCancelCauseChanged { get; }
        IObservable<Data.Common.EntityChangedEventArgs<Data.Orders.IDeliveryOrder>> DeliveryOrderChanged { get; }
    }

    public interface IPluginIntegrationService
    {
        string GetConfigsDirectoryPath();
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public interface IDeliveryCancelCause
    {
        Guid Id { get; }
        string Name { get; }
    }
}

namespace Resto.Front.Api.Data.Common
{
    public enum EntityEventType
    {
        Created,
        Updated,
        Removed
    }

    public sealed class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity, EntityEventType eventType)
        {
            Entity = entity;
            EventType = eventType;
        }

        public T Entity { get; }
        public EntityEventType EventType { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum DeliveryStatus
    {
        Unconfirmed,
        New,
        Waiting,
        OnWay,
        Delivered,
        Closed,
        Cancelled
    }

    public interface IDeliveryOrder
    {
        Guid Id { get; }
        DeliveryStatus Status { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        Common,
        DeliveryByCourier,
        DeliveryPickUp
    }

    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        Guid Id { get; }
        string Name { get; }
    }
}
