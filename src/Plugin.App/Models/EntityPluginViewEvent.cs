/*
 * Immutable value carrying an entity, the target order view state, and an optional cancel cause,
 * height and comment. RxPluginEventHelper.NavigateOrderView builds one for each navigation request
 * and publishes it.
 */
using Plugin.App.Enums;

namespace Plugin.App.Models
{
    public struct EntityPluginViewEvent<T> where T : class
    {
        public EntityPluginViewEvent(T entity, OrderViewState state, DeliveryCancelCauseDto cancelCause, double height, string comment)
        {
            Entity = entity;
            State = state;
            CancelCause = cancelCause;
            Height = height;
            Comment = comment;
        }

        public T Entity { get; }
        public OrderViewState State { get; }
        public DeliveryCancelCauseDto CancelCause { get; }
        public double Height { get; }

        public string Comment { get; }
    }
}
