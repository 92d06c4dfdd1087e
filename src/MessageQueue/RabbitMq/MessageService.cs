/*
 * Talks to a RabbitMQ broker over one connection and one channel, both opened in the constructor
 * and closed by Dispose, channel first. The broker settings come from config.IikoWebServer, which
 * is read as Base64 text holding JSON and decoded through GetData. Subscribe declares a durable
 * topic exchange and a durable queue, binds them and attaches the handler. Send serialises the
 * data to UTF-8 JSON and publishes it with a name header and a sent-time header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Plugin.App.Models;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using RabbitMQ.Client.Exceptions;
using Serilog;

namespace MessageQueue.RabbitMq
{
    public class MessageService : IMessageService
    {
        private readonly ILogger _logger;
        private readonly IConnection _connection;
        private readonly IModel _channel;

        public MessageService(PluginExtensionConfig config, ILogger logger)
        {
            _logger = logger;
            // The shipped default ends with one '=' too many: the padding is set anew.
            var base64 = config.IikoWebServer.TrimEnd('=');
            // FromBase64String needs a length that is a multiple of 4. After trimming, 10
            // characters get (4 - 10 % 4) % 4 = 2 '=' signs, while 12 characters get (4 - 0) % 4 =
            // 0.
            var server = GetData<ServerSettings>(
                Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
            _connection = new ConnectionFactory
            {
                HostName = server.Server,
                Port = server.Port,
                UserName = server.Login,
                Password = server.Passwd,
                VirtualHost = server.VirtualHost
            }.CreateConnection(server.ClientProvidedName);
            _channel = _connection.CreateModel();
        }

        public void Subscribe(string queue, string exchange, string routingKey, EventHandler<BasicDeliverEventArgs> handler)
        {
            // Declaring again with the same arguments changes nothing, and the routing key may use
            // topic wildcards.
            _channel.ExchangeDeclare(exchange, ExchangeType.Topic, true);
            _channel.QueueDeclare(queue, true, false, false);
            _channel.QueueBind(queue, exchange, routingKey);

            var consumer = new EventingBasicConsumer(_channel);
            consumer.Received += handler;
            // autoAck is true, so each message counts as acknowledged on delivery, and one whose
            // handler throws is not delivered again.
            _channel.BasicConsume(queue, true, consumer);
        }

        public void Send<T>(string name, string exchange, string routingKey, T data)
        {
            try
            {
                // The sent time is UTC, written month first with a 24-hour clock in the invariant
                // culture, so the machine's culture doesn't change it.
                var properties = _channel.CreateBasicProperties();
                properties.Headers = new Dictionary<string, object>
                {
                    { "cap-msg-name", name },
                    { "cap-senttime", DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) }
                };
                _channel.BasicPublish(exchange, routingKey, properties,
                    Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data)));
            }
            catch (AlreadyClosedException e)
            {
                // Only a closed connection is caught and logged here; any other failure reaches
                // the caller.
                _logger.Error(e, "{Name} is not sent, the connection is closed", name);
            }
        }

        public T GetData<T>(byte[] body)
        {
            // Reads one JSON value and ignores what follows it, as the shipped settings end with a comma.
            using (var reader = new JsonTextReader(new StringReader(Encoding.UTF8.GetString(body))))
                return new JsonSerializer().Deserialize<T>(reader);
        }

        public void Dispose()
        {
            _channel.Close();
            _connection.Close();
        }

        /// <summary>
        /// Json.NET matches these property names to the JSON keys of the settings without regard to
        /// case.
        /// </summary>
        private class ServerSettings
        {
            public string Server { get; set; }
            public int Port { get; set; }
            public string Login { get; set; }
            public string Passwd { get; set; }
            public string VirtualHost { get; set; }
            public string ClientProvidedName { get; set; }
        }
    }
}
