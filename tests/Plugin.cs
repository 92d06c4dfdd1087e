/*
 * Sets up the plug-in on an in-memory host and connects a second RabbitMQ client to the same local
 * broker, so tests can watch what the plug-in sends and send to it. The Plugin constructor writes
 * a config file that points at LocalBroker and installs the host. Start then builds the Autofac
 * container and runs the plug-in, and only after that can Resolve be used. Workers, handlers,
 * payment processors and the running plug-in all share one CompositeDisposable, so Dispose stops
 * them together after the container. Broker collects deliveries for its routing key in a blocking
 * queue that Receive drains in arrival order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using System.Text;
using Autofac;
using Newtonsoft.Json.Linq;
using Plugin.App.Services;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Extensions.Container;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using Resto.Front.Api;
using Serilog;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    // The plug-in as EntryPoint joins it (all but the WPF line), on an in-memory host and the local broker.
    public sealed class Plugin : IDisposable
    {
        // localhost:5672 guest/guest "/" in the shipped default's form: JSON, a stray comma, one '=' too many.
        public const string LocalBroker =
            "eyJTZXJ2ZXIiOiJsb2NhbGhvc3QiLCJQb3J0Ijo1NjcyLCJMb2dpbiI6Imd1ZXN0IiwiUGFzc3dkIjoiZ3Vlc3QiLCJWaXJ0dWFsSG9zdCI6Ii8iLCJDbGllbnRQcm92aWRlZE5hbWUiOiJwbHVnaW4ifSw==";

        /// <summary>
        /// Each instance gets its own temp directory named by a new Guid, so a config file written
        /// for one test is never seen by another.
        /// </summary>
        public readonly InMemoryHost Host = new InMemoryHost(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        public readonly FrontPlugin FrontPlugin = new FrontPlugin();
        public IContainer Container;
        private readonly CompositeDisposable _subscription = new CompositeDisposable();

        public Plugin(bool withConfig = true)
        {
            // With withConfig false nothing is written, and the config service falls back to its
            // default, as the default-config test checks.
            if (withConfig)
                File.WriteAllText(Path.Combine(Host.GetConfigsDirectoryPath(), "mcc_IikoWeb.config.xml"),
                    $"<PluginExtensionConfig><IikoWebServer>{LocalBroker}</IikoWebServer></PluginExtensionConfig>");
            // DeleteData is a field initializer, so it is already set here even though it is
            // declared below, and it is in Causes before Install runs.
            Host.Causes.Add(DeleteData);
            Host.Install();
        }

        // The host's cause that CauseService's virtual causes take their Id from.
        public readonly HostEntity DeleteData = new HostEntity(Guid.NewGuid(), "Удаление данных");

        public Plugin Start()
        {
            var currentAssembly = typeof(FrontPlugin).Assembly;
            // The same _subscription goes to every registration that takes one and to RunPlugin,
            // so disposing it ends all of them at once.
            Container = new ContainerBuilder().AddIiko()
                .AddLogger(() => new LoggerConfiguration(), FrontPlugin.GetTags)
                .AddAndRegisterWorkers(currentAssembly, _subscription)
                .AddAndRegisterHandlers(currentAssembly, _subscription)
                .AddGeneralConstantsService<GeneralConstantsService>()
                .RegisterScreens(currentAssembly)
                .RegisterServices(currentAssembly)
                .AddAndRegisterPaymentProcessors(currentAssembly, _subscription)
                .AddPluginConfigurations(FrontPlugin)
                .Build()
                .SetContainerToLocator(Sdk.Wpf.PluginContext.SetContainer)
                .SetReactiveLifetimeScope()
                .CreateAllWithPrecreationAttribute()
                .RunPlugin(FrontPlugin, _subscription);
            // Returning this lets a test write new Plugin().Start() directly in a using.
            return this;
        }

        /// <summary>
        /// Container is only assigned in Start, so this needs Start to have run first.
        /// </summary>
        public T Resolve<T>() => Container.Resolve<T>();

        public void Dispose()
        {
            // The null check covers a Plugin that was never started, and the container is disposed
            // before the subscriptions.
            Container?.Dispose();
            _subscription.Dispose();
        }
    }

    // A second client of the local broker: listens on a key of exchange Licensing and publishes to it.
    public sealed class Broker : IDisposable
    {
        /// <summary>
        /// A ConnectionFactory with no settings uses the client's defaults: the local broker on the
        /// standard port, as guest.
        /// </summary>
        private readonly IConnection _connection = new ConnectionFactory().CreateConnection();
        private readonly IModel _channel;
        /// <summary>
        /// The consumer's thread adds deliveries while Receive waits for them on the test thread.
        /// </summary>
        private readonly BlockingCollection<(JObject Body, IDictionary<string, object> Headers)> _received =
            new BlockingCollection<(JObject Body, IDictionary<string, object> Headers)>();

        public Broker(string routingKey = null)
        {
            _channel = _connection.CreateModel();
            _channel.ExchangeDeclare("Licensing", ExchangeType.Topic, true);
            // With no routing key the Broker only publishes and never consumes.
            if (routingKey == null)
                return;
            // A QueueDeclare call with no arguments creates a server-named, exclusive, auto-delete
            // queue, so it goes away together with this connection.
            var queue = _channel.QueueDeclare().QueueName;
            _channel.QueueBind(queue, "Licensing", routingKey);
            var consumer = new EventingBasicConsumer(_channel);
            // The client reuses a delivery's body once its handler returns: it is read here.
            consumer.Received += (sender, e) =>
                _received.Add((JObject.Parse(Encoding.UTF8.GetString(e.Body.ToArray())), e.BasicProperties.Headers));
            // Auto-acknowledge is on, so deliveries are acknowledged as soon as they arrive and
            // the handler sends no ack.
            _channel.BasicConsume(queue, true, consumer);
        }

        public (JObject Body, IDictionary<string, object> Headers) Receive()
        {
            // Waits at most ten seconds, then fails the test instead of blocking forever.
            Assert.True(_received.TryTake(out var message, TimeSpan.FromSeconds(10)), "nothing received");
            return message;
        }

        /// <summary>
        /// The body is serialized to JSON with Json.NET and sent as UTF-8, with the headers going
        /// out as AMQP message headers.
        /// </summary>
        public void Publish(string routingKey, IDictionary<string, object> headers, object body)
        {
            var properties = _channel.CreateBasicProperties();
            properties.Headers = headers;
            _channel.BasicPublish("Licensing", routingKey, properties,
                Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(body)));
        }

        /// <summary>
        /// Closing the connection also closes the channel and removes the exclusive queue.
        /// </summary>
        public void Dispose() => _connection.Close();
    }
}
