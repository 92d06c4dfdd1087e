/*
 * Identifies a plugin by id, name and version text.
 */
using System;

namespace Plugin.App.Models.MQModel
{
    public class Plugin
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
    }
}
