/*
 * Describes a terminal with its organization, plugin and a nullable started flag; WidgetService
 * sends it on the message queue.
 */
using System;

namespace Plugin.App.Models.MQModel
{
    public class Terminal
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool? IsStarted { get; set; }
        public Organization Organization { get; set; }
        public Plugin Plugin { get; set; }
    }
}
