/*
 * Kind of order list change; OrderService maps host Created, Updated and Removed onto it.
 */
namespace Plugin.App.Enums
{
    public enum OrderListEventType
    {
        Added,
        Updated,
        Removed
    }
}
