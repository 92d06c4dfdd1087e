/*
 * Supplies the defaults and file names for the configuration service that produces
 * PluginExtensionConfig. Loading, caching and logging are handled by the base class, which
 * receives the integration service, cache and logger from the constructor.
 */
using LazyCache;
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App.Services
{
  public class MessageServiceConfig : BaseConfigurationService<PluginExtensionConfig>
  {
    public MessageServiceConfig(IPluginIntegrationService integrationService, IAppCache appCache,
      ILogger logger)
      : base(integrationService, appCache, logger)
    {
    }

    /// <summary>
    /// Default configuration handed to the base class. The server setting is kept as an opaque
    /// encoded string and is not decoded here.
    /// </summary>
    protected override PluginExtensionConfig GetDefaultConfig()
    {
      return new PluginExtensionConfig
      {
        IikoWebServer =
          "eyJTZXJ2ZXIiOiJsaWNlbnNlLmV2by5wcm9tbyIsIlBvcnQiOjE1NjY2LCJMb2dpbiI6InBsdWdpbiIsIlBhc3N3ZCI6IlFoQ1I0QlR6cWtDOE5kZlFDdjgyIiwiVmlydHVhbEhvc3QiOiJMaWNlbnNlU2VydmljZSIsIkNsaWVudFByb3ZpZGVkTmFtZSI6InBsdWdpbi5ndWlkIn0s="
      };
    }

    /// <summary>
    /// The base class uses these two names to locate its configuration files.
    /// </summary>
    protected override string BaseConfigFileName => "base.mcc_IikoWeb.config.xml";

    protected override string ConfigFileName => "mcc_IikoWeb.config.xml";
  }
}
