/*
 * Shared subject that broadcasts whether the widget is open; subscribers that join late get no
 * earlier value.
 */
using System.Reactive.Subjects;

namespace Plugin.App.Helpers
{
    public static class RxWindowHelper
    {
        public static readonly ISubject<bool> WidgetOpenStatus = new Subject<bool>();
    }
}
