/*
 * Builds the Terminal message model for this front terminal. It takes the host terminal's id and
 * name, uses the host restaurant as the organization, and adds the plug-in's id, name and version
 * from GeneralConstantsService. IsStarted is set to true on every call.
 */
using Plugin.App.Models.MQModel;
using Plugin.App.Services;
using Plugin.Sdk.Extensions;
using Resto.Front.Api;

namespace Plugin.App.Wpf.Extension
{
    public static class OperationServiceExtension
    {
        public static Terminal GetMQTerminal(this IOperationService operationService)
        {
            var terminal = operationService.GetHostTerminal();
            var restaurant = operationService.GetHostRestaurant();
            return new Terminal
            {
                Id = terminal.Id,
                Name = terminal.Name,
                IsStarted = true,
                Organization = new Organization { Id = restaurant.Id, Name = restaurant.Name },
                Plugin = new Models.MQModel.Plugin
                {
                    Id = GeneralConstantsService.PluginId.ToGuid(),
                    Name = GeneralConstantsService.PluginName,
                    Version = GeneralConstantsService.Version
                }
            };
        }
    }
}
