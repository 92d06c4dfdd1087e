/*
 * Activation answer for a terminal and plugin; WidgetService treats a null flag as not activated.
 */
using System;

namespace Plugin.App.Models.MQModel
{
    public class Status
    {
        public Guid TerminalId { get; set; }
        public Guid PluginId { get; set; }
        public bool? IsActivated { get; set; }
    }
}
