// Stand-in for the iikoFront host: a plain in-memory host that the tests and the example install into
// PluginContext. It holds cancel causes, the host terminal and restaurant, a configs folder, raises the
// change events and writes the log on the console. Its licence answer always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;

namespace Resto.Front.Api
{
    public sealed class InMemoryHost : IOperationService, INotificationService, IPluginIntegrationService, ILog
    {
        private readonly Subject<EntityChangedEventArgs<IDeliveryCancelCause>> _causeChanged =
            new Subject<EntityChangedEventArgs<IDeliveryCancelCause>>();

        private readonly Subject<EntityChangedEventArgs<IDeliveryOrder>> _orderChanged =
            new Subject<EntityChangedEventArgs<IDeliveryOrder>>();

        private readonly string _configsDirectory;

        public InMemoryHost(string configsDirectory)
        {
            _configsDirectory = Directory.CreateDirectory(configsDirectory).FullName;
        }

        public HostEntity Terminal { get; } = new HostEntity(Guid.NewGuid(), "Front terminal");
        public HostEntity Restaurant { get; } = new HostEntity(Guid.NewGuid(), "Restaurant");
        public List<IDeliveryCancelCause> Causes { get; } = new List<IDeliveryCancelCause>();

        public void Install()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
            PluginContext.Notifications = this;
            PluginContext.Integration = this;
        }

        public bool IsLicensed(int moduleId) => false;

        public void ChangeCause(IDeliveryCancelCause cause, EntityEventType eventType)
        {
            Causes.RemoveAll(q => q.Id == cause.Id);
            if (eventType != EntityEventType.Removed)
                Causes.Add(cause);
            _causeChanged.OnNext(new EntityChangedEventArgs<IDeliveryCancelCause>(cause, eventType));
        }

        public void ChangeOrder(IDeliveryOrder order, EntityEventType eventType) =>
            _orderChanged.OnNext(new EntityChangedEventArgs<IDeliveryOrder>(order, eventType));

        public IReadOnlyList<IDeliveryCancelCause> GetDeliveryCancelCauses() => Causes.ToArray();
        public ITerminal GetHostTerminal() => Terminal;
        public IRestaurant GetHostRestaurant() => Restaurant;
        public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged => _causeChanged;
        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged => _orderChanged;
        public string GetConfigsDirectoryPath() => _configsDirectory;
        public void Info(string message) => Console.WriteLine($"INFO  {message}");
        public void Warn(string message) => Console.WriteLine($"WARN  {message}");
        public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message} {exception}");
    }

    public sealed class HostEntity : ITerminal, IRestaurant, IDeliveryCancelCause
    {
        public HostEntity(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }
        public string Name { get; }
    }

    public sealed class DeliveryOrder : IDeliveryOrder
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public DeliveryStatus Status { get; set; }
    }
}
