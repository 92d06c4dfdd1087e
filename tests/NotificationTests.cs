/*
 * Checks how INotificationService filters broker messages, the text it puts in each notification's
 * Create field, and how long Information notifications stay in the list. The list is read through
 * a DynamicData cache built from NotificationListConnect, and each delivered notification is read
 * through NotificationEvent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DynamicData;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Plugin.App.Models.Notification;
using Xunit;

namespace Plugin.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void OnlyNotificationsForThisTerminalOrItsOrganizationEnterTheList()
        {
            using (var plugin = new Plugin().Start())
            using (var broker = new Broker())
            {
                var service = plugin.Resolve<INotificationService>();
                var list = service.NotificationListConnect().AsObservableCache();
                var received = new BlockingCollection<NotificationDto>();
                service.NotificationEvent.Subscribe(received.Add);

                Dictionary<string, object> For(string header, Guid id) => new Dictionary<string, object> { { header, id.ToString() } };
                NotificationMessage Message(string title) => new NotificationMessage
                    { Title = title, Message = "text", SendAt = DateTimeOffset.Now, Level = NotificationLevel.Warning };
                // Of the four messages, only the one addressed to this host's terminal id and the
                // one addressed to its restaurant's id as organization may pass. The message for
                // another terminal and the one with no headers must be dropped, or one of them
                // would be taken first.
                broker.Publish("notification", For("terminal", Guid.NewGuid()), Message("other terminal"));
                broker.Publish("notification", null, Message("no headers"));
                broker.Publish("notification", For("terminal", plugin.Host.Terminal.Id), Message("terminal"));
                broker.Publish("notification", For("organization", plugin.Host.Restaurant.Id), Message("organization"));

                // Broker delivery is asynchronous, so each take waits up to 10000 ms.
                Assert.True(received.TryTake(out var first, 10000));
                Assert.True(received.TryTake(out var second, 10000));
                Assert.Equal(new[] { "terminal", "organization" }, new[] { first.Title, second.Title });
                Assert.Equal(NotificationLevel.Warning, first.Level);
                // SendAt is now, so Create ends with "Сегодня", and the list then holds just the
                // two accepted notifications.
                Assert.EndsWith("Сегодня", first.Create);
                Assert.Equal(2, list.Count);
            }
        }

        [Fact]
        public void CreateNamesTodayAndYesterday()
        {
            using (var plugin = new Plugin().Start())
            {
                var service = plugin.Resolve<INotificationService>();
                var created = new List<string>();
                service.NotificationEvent.Subscribe(q => created.Add(q.Create));
                var now = DateTimeOffset.Now;

                // Create is read straight after each call, so NotificationEvent must fire inside
                // SendNotification. If now is 14:05, the values are "14:05 Сегодня", "14:05 Вчера"
                // and, for any other day, the time, day and month name in the current culture.
                service.SendNotification("title", "text", now);
                service.SendNotification("title", "text", now.AddDays(-1));
                service.SendNotification("title", "text", now.AddDays(1));

                Assert.Equal($"{now:HH:mm} Сегодня", created[0]);
                Assert.Equal($"{now:HH:mm} Вчера", created[1]);
                Assert.Equal(now.AddDays(1).ToString("HH:mm dd MMMM"), created[2]);
            }
        }

        [Fact]
        public void InformationLeavesTheListAfterTenSeconds()
        {
            using (var plugin = new Plugin().Start())
            {
                var service = plugin.Resolve<INotificationService>();
                var list = service.NotificationListConnect().AsObservableCache();
                var watch = Stopwatch.StartNew();
                // No level is given, so it is Information, and the send date is null.
                service.SendNotification("title", "text", null);

                // Polls every 100 ms for up to 15 s. Removal is expected between 9.5 and 11.5 s
                // after sending, so an Information notification stays in the list for about ten
                // seconds.
                while (list.Count > 0 && watch.Elapsed < TimeSpan.FromSeconds(15))
                    Thread.Sleep(100);
                Assert.Equal(0, list.Count);
                Assert.InRange(watch.Elapsed.TotalSeconds, 9.5, 11.5);
            }
        }
    }
}
