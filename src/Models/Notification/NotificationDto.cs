/*
 * Plain data carrier for one notification: an id, a creation value kept as text, a title, a
 * message and a level.
 */
using System;
using Plugin.App.Enums;

namespace Plugin.App.Models.Notification
{
    public class NotificationDto
    {
        public Guid Id { get; set; }
        public string Create { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public NotificationLevel Level { get; set; }
    }
}
