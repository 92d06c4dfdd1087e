/*
 * Holds the configured web server address string for the plugin extension.
 */
namespace Plugin.App.Models
{
    public class PluginExtensionConfig
    {
        public string IikoWebServer { get; set; }
    }
}
