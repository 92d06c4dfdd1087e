/*
 * Notification payload with optional terminal and organization ids, title and message text,
 * nullable send and receive times and a nullable level. Unlike NotificationDto, it carries no id
 * of its own.
 */
using System;
using Plugin.App.Enums;

namespace Plugin.App.Models.Notification
{
    public class NotificationMessage
    {
        public Guid? TerminalId { get; set; }
        public Guid? OrganizationId { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }

        public DateTimeOffset? SendAt { get; set; }
        public DateTimeOffset? ReceiveAt { get; set; }

        public NotificationLevel? Level { get; set; }
    }
}
