/*
 * Contract for a message bus client: it subscribes handlers to queues bound to exchanges,
 * publishes typed data and decodes message bodies.
 */
using System;
using RabbitMQ.Client.Events;

namespace MessageQueue.RabbitMq
{
    public interface IMessageService : IDisposable
    {
        void Subscribe(string queue, string exchange, string routingKey, EventHandler<BasicDeliverEventArgs> handler);

        void Send<T>(string name, string exchange, string routingKey, T data);

        T GetData<T>(byte[] body);
    }
}
