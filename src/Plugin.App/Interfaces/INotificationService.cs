/*
 * Notification feed: a subject that raises each notification, a DynamicData change stream of the
 * current list keyed by Guid, a sender whose level defaults to Information, and Start and Stop.
 */
using System;
using System.Reactive.Subjects;
using DynamicData;
using Plugin.App.Enums;
using Plugin.App.Models.Notification;

namespace Plugin.App.Interfaces
{
    public interface INotificationService
    {
        ISubject<NotificationDto> NotificationEvent { get; }
        IObservable<IChangeSet<NotificationDto, Guid>> NotificationListConnect();
        void SendNotification(string title, string message, DateTimeOffset? sendDate,
            NotificationLevel level = NotificationLevel.Information);
        void Start();
        void Stop();
    }
}
