/*
 * Holds fixed identification and release values that the plugin exposes through
 * IGeneralConstantsService, plus name constants that other code uses directly.
 */
using Autofac;
using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
  public sealed class GeneralConstantsService : IGeneralConstantsService
  {
    /// <summary>
    /// Also used as the license attribute value on EntryPoint, so both always agree.
    /// </summary>
    public const int PluginLicense = 21016318;
    public const string PluginName = "iiko-Mini-Call-Center";
    public const string PluginId = "708C9DAD-F769-4E6D-8B4D-5557D5E1D326";
    public const string CausePostponementOfDeliveryTime = "";
    public const string Version = "0.1.59";

    public int PluginLicenseModuleId => PluginLicense;
    public string IikoUserPin => "USER_PIN_PLACEHOLDER";
    public string AppMetricaToken { get; }
    public string SentryDsn => "https://SENTRY_KEY_PLACEHOLDER@sentry.vendor.example/37";
    public string ElkUrl => "https://logs.vendor.example";

    public string ProjectName => "iiko-mini-call-center-v8";
    /// <summary>
    /// Always equal to the Version constant.
    /// </summary>
    public string ReleaseVersion => Version;
    public string ReleaseType => "dev";
  }
}
