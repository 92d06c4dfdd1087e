/*
 * Notification severity; SendNotification uses Information when no level is given.
 */
namespace Plugin.App.Enums
{
    public enum NotificationLevel
    {
        Debug,
        Error,
        Warning,
        Information,
        License
    }
}
