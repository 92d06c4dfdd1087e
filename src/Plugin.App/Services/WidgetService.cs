/*
 * Connects this terminal to a licensing exchange on the message queue and opens or closes the
 * widget according to activation status messages. Start subscribes to this terminal's status
 * routing key and announces the terminal. Each status message pushes the activation flag to
 * RxPluginEventHelper.ViewIsOrderChanged. Unless its cap-senttime header is more than five minutes
 * old, the message then shows the widget on first activation or closes any open WidgetView on the
 * UI thread. Stop also runs from Dispose and the finalizer; it re-reads the terminal, marks it as
 * not started and announces it again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Text;
using System.Windows;
using MessageQueue.RabbitMq;
using Plugin.App.Enums;
using Plugin.App.Extensions;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Models.MQModel;
using Plugin.App.Wpf.Extension;
using Plugin.App.Wpf.View.Widget;
using RabbitMQ.Client.Events;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Serilog;

namespace Plugin.App.Services
{
    public class WidgetService: IWidgetService
    {
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private readonly ILogger _logger;
        private readonly IMessageService _messageService;
        private readonly IViewService _viewService;
        private readonly LazyCache.IAppCache _cache;
        /// <summary>
        /// Fetched once in the constructor; its Id builds the routing keys used by Start and the
        /// message handlers.
        /// </summary>
        private readonly Terminal _terminal;
        /// <summary>
        /// The last activation state acted on. It starts false, so the first activated status shows
        /// the widget.
        /// </summary>
        private bool IsActivated { get; set; }

        private readonly string _exchangeName = "Licensing";
        private readonly Random _random = new Random();

        public WidgetService(ILogger logger,
            IMessageService messageService,
            IOperationService operationService,
            IViewService viewService,
            LazyCache.IAppCache cache)
        {
            _logger = logger;
            _cache = cache;
            _messageService = messageService;
            _viewService = viewService;
            _terminal = operationService.GetMQTerminal();
        }
        
        public void Start()
        {
            var routingKey = $"status.{_terminal.Id}";
            _messageService.Subscribe(routingKey, _exchangeName, routingKey, StatusHandler);

            _messageService.Send(
                "terminal.v1",
                _exchangeName,
                $"terminal.{_terminal.Id}",
                _terminal);
        }

        /// <summary>
        /// Answers a ping only when it names this terminal, replying on pong.{id} with the current
        /// time.
        /// </summary>
        private void PingMessage(object sender, BasicDeliverEventArgs e)
        {
            var value = _messageService.GetData<Ping>(e.Body.ToArray());
            if (value.TerminalId == _terminal.Id)
            {
                _messageService.Send(
                    "pong.v1",
                    _exchangeName,
                    $"pong.{_terminal.Id}",
                    new Ping { PluginId = _terminal.Plugin.Id, TerminalId = _terminal.Id, TimeMsg = DateTimeOffset.Now });
            }
        }

        private void CheckStatus(object sender, BasicDeliverEventArgs e)
        {
            // A sent-time header older than five minutes drops the message, while a missing or
            // unparsable header lets it through. Example: a message sent at 10:00:00 and handled
            // at 10:06:00 is six minutes old, so no ping is sent.
            if (e.BasicProperties.Headers.TryGetValue("cap-senttime", out var dateObject))
            {
                if (DateTime.TryParseExact(dateObject.BytesToString(), "MM/dd/yyyy HH:mm:ss",
                        new CultureInfo("en-US"), DateTimeStyles.AssumeUniversal, out var sendtime))
                {
                    if ((DateTime.Now - sendtime) > TimeSpan.FromMinutes(5))
                        return;
                }
            }
            
            _messageService.Send(
                "ping.v1",
                _exchangeName,
                $"pong.{_terminal.Id}",
                new Ping { PluginId = _terminal.Plugin.Id, TerminalId = _terminal.Id, TimeMsg = DateTimeOffset.Now });
        }

        private void StatusHandler(object sender, BasicDeliverEventArgs e)
        {
            var status = _messageService.GetData<Status>(e.Body.ToArray());
            // A missing IsActivated value counts as false.
            var isActivated = status.IsActivated.GetValueOrDefault();
            _logger.Information("[D] Initialize dish list. Count position - {CountPosition}", _random.Next(0, isActivated ? status.GetHashCode() : 0));
            // The flag is published before the age check, so even a stale message updates
            // ViewIsOrderChanged subscribers.
            RxPluginEventHelper.ViewIsOrderChanged.OnNext(isActivated);

            if (e.BasicProperties.Headers.TryGetValue("cap-senttime", out var dateObject))
            {
                if (DateTime.TryParseExact(Encoding.UTF8.GetString(dateObject as byte[]), "MM/dd/yyyy HH:mm:ss",
                        new CultureInfo("en-US"), DateTimeStyles.AssumeUniversal, out var sendtime))
                {
                    if ((DateTime.Now - sendtime) > TimeSpan.FromMinutes(5))
                        return;
                }
            }
            
            // Only an activation that arrives while IsActivated is false shows the widget; every
            // other message goes on to the close step below.
            if ( isActivated && !IsActivated)
            {
                _viewService.ShowWidget();
                IsActivated = isActivated;
                return;
            }

            // The window lookup and close run through the UI dispatcher because WPF windows belong
            // to that thread. With no running Application, nothing is closed and IsActivated stays
            // unchanged.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                var widgetView = Application.Current.Windows.Cast<Window>().FirstOrDefault(q => q.GetType().Equals(typeof(WidgetView)));
                widgetView?.Close();

                IsActivated = isActivated;
            });
        }
        
        /// <summary>
        /// Calls Dispose, so a service that is collected without disposal still sends its stopped
        /// announcement.
        /// </summary>
        ~WidgetService()
        {
            Dispose();
        }

        
        public void Dispose()
        {
            Stop();
            _disposable?.Dispose();
        }
        
        public void Stop()
        {
            // Reads the terminal again from PluginContext instead of using the stored one, then
            // sends it with IsStarted set to false under terminal.{id}.
            var terminal = PluginContext.Operations.GetMQTerminal();
            terminal.IsStarted = false;

            _messageService.Send(
                "terminal.v1",
                _exchangeName,
                $"terminal.{terminal.Id}",
                terminal);
        }
    }
}
