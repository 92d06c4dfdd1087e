// Stand-in for ReactiveUI.Fody's [Reactive] attribute (ReactiveUI.Fody is not served): the attribute alone,
// nothing weaves it here.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
