/*
 * Plugin settings: source strings for each delivery channel, a sound toggle and a debug flag.
 * Timing values default to 10 for MinutesToChangeStatus and 15 for both transfer steps.
 */
using Plugin.App.Enums;

namespace Plugin.App.Models
{
    public class PluginConfiguration
    {
        public string YandexEatSource { get; set; }
        public string DeliveryClubSource { get; set; }
        public string OwnDeliverySource { get; set; }
        public string OtherSource { get; set; }
        public bool IsEnableSoundNotification { get; set; }
        public int MinutesToChangeStatus { get; set; } = 10;
        public int StepTimeTransferDelivery { get; set; } = 15;
        public int StepTimeTransferPreorder { get; set; } = 15;

        public bool IsDebug { get; set; }
    }
}
