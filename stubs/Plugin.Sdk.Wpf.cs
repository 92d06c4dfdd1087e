// Stand-in for the WPF part of the maker's plug-in SDK (Plugin.Sdk.Wpf), not served.
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Autofac;

namespace Plugin.Sdk.Wpf
{
    public static class PluginContext
    {
        public static IContainer Container { get; private set; }

        public static void SetContainer(IContainer container) => Container = container;
    }
}

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ApplicationExtensions
    {
        // iikoFront has no WPF Application of its own: one is created on an STA thread with a running dispatcher.
        public static void Initialize(this Application application)
        {
            if (application != null)
                return;

            var created = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                created.Set();
                Dispatcher.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            created.Wait();
        }
    }
}
