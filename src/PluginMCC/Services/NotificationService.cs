/*
 * Receives notification messages from the message queue, keeps them in an observable keyed cache,
 * and removes each one after a lifetime set by its level. The constructor subscribes to the queue
 * and stores this terminal. The handler accepts only messages whose terminal or organization
 * header matches this terminal. Accepted messages, and direct SendNotification calls, get a new
 * Guid and a display time. They are added to the cache and pushed onto NotificationEvent. Start
 * subscribes to that subject with a per-level delay that removes the entry when it expires, so
 * only notifications raised after Start ever expire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Threading;
using DynamicData;
using MessageQueue.RabbitMq;
using Plugin.App.Enums;
using Plugin.App.Extensions;
using Plugin.App.Interfaces;
using Plugin.App.Models.MQModel;
using Plugin.App.Models.Notification;
using Plugin.App.Wpf.Extension;
using System.Reactive.Linq;
using RabbitMQ.Client.Events;
using Serilog;
using Plugin.Sdk.Extensions;
using Resto.Front.Api;
using Localization = Plugin.App.Wpf.Resources.Localization;

namespace Plugin.App.Services
{
	public class NotificationService : Interfaces.INotificationService
	{
		private readonly ILogger _logger;

		private readonly IMessageService _messageService;

		private readonly Terminal _terminal;

		private readonly CompositeDisposable _disposable = new CompositeDisposable();
		/// <summary>
		/// Keyed by Id, and every notification gets a fresh Guid, so AddOrUpdate always adds and
		/// never overwrites.
		/// </summary>
		private  readonly SourceCache<NotificationDto, Guid> _notificationList = new SourceCache<NotificationDto, Guid>(q => q.Id);

		public ISubject<NotificationDto> NotificationEvent { get; set; }
			= new Subject<NotificationDto>();

		/// <summary>
		/// Start indexes this dictionary directly, so every level that is sent needs an entry here.
		/// </summary>
		private Dictionary<NotificationLevel, TimeSpan> LifeCycleTime { get; set; }

		private readonly Dispatcher _dispatcher;

		public NotificationService(ILogger logger, IMessageService messageService, IOperationService operationService)
		{
			_logger = logger;
			_messageService = messageService;
			LifeCycleTime = new Dictionary<NotificationLevel, TimeSpan>
			{
				{NotificationLevel.Debug, TimeSpan.FromSeconds(60)},
				{NotificationLevel.Error, TimeSpan.FromSeconds(30)},
				{NotificationLevel.Warning, TimeSpan.FromSeconds(20)},
				{NotificationLevel.Information, TimeSpan.FromSeconds(10)},
				{NotificationLevel.License, TimeSpan.FromMinutes(5)}
			};
			_messageService.Subscribe("notifications.v1", "Licensing", "*"
				, NotificationHandler);
			_terminal = operationService.GetMQTerminal();
		}

		/// <summary>
		/// Messages without headers are ignored. A message is shown if either the terminal header
		/// or the organization header converts to this terminal's matching Guid.
		/// </summary>
		private void NotificationHandler(object sender, BasicDeliverEventArgs e)
		{
			if (e.BasicProperties.Headers == null)
			{
				return;
			}

			e.BasicProperties.Headers.TryGetValue("terminal", out var terminalId);
			e.BasicProperties.Headers.TryGetValue("organization", out var organization);

			var notification = _messageService.GetData<NotificationMessage>(e.Body.ToArray());

			if (terminalId.BytesToString().ToGuid() == _terminal.Id
					|| organization.BytesToString().ToGuid() == _terminal.Organization.Id)
			{
				// A missing level becomes the enum's default value through GetValueOrDefault.
				SendNotification(notification.Title, notification.Message, notification.SendAt, notification.Level.GetValueOrDefault());
			}
		}

		public IObservable<IChangeSet<NotificationDto, Guid>> NotificationListConnect()
		{
			// No filter is applied, and empty change sets are not pushed to subscribers.
			return _notificationList.Connect(null, true);
		}

		/// <summary>
		/// Today's times show the time and the today label. A time from the previous day, for
		/// example 23:15 seen the next morning, gives "23:15" with the yesterday label. Older times
		/// show the time, day and month name.
		/// </summary>
		private string ConvertDateToString(DateTimeOffset time)
		{
			var now = DateTimeOffset.Now;
			if (now.Date == time.Date)
			{
				return $"{time:HH:mm} {Localization.Notification.Today}";
			}

			if (now.Date == time.AddDays(1).Date)
			{
				return $"{time:HH:mm} {Localization.Notification.Yesterday}";
			}

			return time.ToString("HH:mm dd MMMM");
		}

		public void SendNotification(string title, string message, DateTimeOffset? sendDate,
			NotificationLevel level = NotificationLevel.Information)
		{
			var notification = new NotificationDto()
					{
						Id = Guid.NewGuid(), Create = ConvertDateToString(sendDate ?? DateTimeOffset.Now), Level = level, Message = message, Title = title
					};

			_notificationList.AddOrUpdate(notification);

			_logger?.Information("Create notification {0}", notification.Id);
			NotificationEvent.OnNext(notification);
		}

		public void Start()
		{
			// Each notification is delayed by its level's lifetime, for example 30 seconds for
			// Error, and is then removed only if it is still in the cache.
			NotificationEvent.Where(q => q != null).Delay(x => Observable.Timer(LifeCycleTime[x.Level]))
					.Subscribe(e =>
					{
						if (_notificationList.Items.Any(q => q.Id == e.Id))
						{
							_notificationList.Remove(e);
							_logger?.Information("Notification {0} life cycle is die", e.Id);
						}
					});
			_logger?.Information("Notification service is started");
		}

		public void Stop()
		{
			_disposable?.Dispose();
		}
	}
}
