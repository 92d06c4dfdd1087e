// Does iikoFront's part and no more: installs the in-memory host, asks its licence for the plug-in's
// module and creates the plug-in only when the licence is granted.
using System;
using System.Reflection;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

namespace Example
{
    internal static class Program
    {
        private static int Main()
        {
            var host = new InMemoryHost("configs");
            host.Install();

            // EntryPoint must carry PluginLicenseModuleIdAttribute. Without it GetCustomAttribute
            // gives null and reading ModuleId throws.
            var moduleId = typeof(Plugin.EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
            if (!host.IsLicensed(moduleId))
            {
                Console.WriteLine($"The licence for module {moduleId} is refused: the plug-in is not started.");
                // Exit code 1 means the licence was refused. 0 means the plug-in ran and was
                // stopped.
                return 1;
            }

            var plugin = new Plugin.EntryPoint();
            Console.WriteLine("The plug-in runs. Press Enter to stop it.");
            Console.ReadLine();
            plugin.Dispose();
            return 0;
        }
    }
}
