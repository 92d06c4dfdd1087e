/*
 * Runs the plug-in against the local broker and checks what it sends: the terminal status when the
 * plug-in starts and stops, the body and headers of a message sent through IMessageService, and
 * the default config that is used and written as a template when no config file exists.
 */
using System;
using System.Globalization;
using System.IO;
using LazyCache;
using MessageQueue.RabbitMq;
using Plugin.App.Extensions;
using Plugin.App.Interfaces;
using Plugin.App.Models.MQModel;
using Plugin.App.Services;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    public class PluginTests
    {
        [Fact]
        public void StartAndStopPutTheTerminalOnTheBus()
        {
            // The Broker binds its queue before Start, so the message published during Start is
            // not missed.
            using (var plugin = new Plugin())
            using (var broker = new Broker($"terminal.{plugin.Host.Terminal.Id}"))
            {
                plugin.Start();
                var (terminal, headers) = broker.Receive();
                Assert.True((bool)terminal["IsStarted"]);
                Assert.Equal(plugin.Host.Terminal.Id, (Guid)terminal["Id"]);
                Assert.Equal(plugin.Host.Restaurant.Id, (Guid)terminal["Organization"]["Id"]);
                Assert.Equal(Guid.Parse("708C9DAD-F769-4E6D-8B4D-5557D5E1D326"), (Guid)terminal["Plugin"]["Id"]);
                // String header values arrive as byte arrays, so BytesToString turns them back
                // into text.
                Assert.Equal("terminal.v1", headers["cap-msg-name"].BytesToString());

                // Stopping sends a second message on the same key, and Receive returns it after
                // the first one.
                plugin.FrontPlugin.Stop(plugin.Container);
                Assert.False((bool)broker.Receive().Body["IsStarted"]);

                // WidgetService's finalizer stops it again after the container has closed the bus.
                var widgetService = plugin.Resolve<IWidgetService>();
                plugin.Dispose();
                widgetService.Stop();
            }
        }

        [Fact]
        public void SentObjectReachesAnotherQueueWithItsHeaders()
        {
            using (var plugin = new Plugin().Start())
            using (var broker = new Broker("test.key"))
            {
                var ping = new Ping { TerminalId = Guid.NewGuid(), PluginId = Guid.NewGuid() };
                // The message goes to exchange Licensing with key test.key, which matches the
                // Broker's binding.
                plugin.Resolve<IMessageService>().Send("ping.v1", "Licensing", "test.key", ping);

                var (body, headers) = broker.Receive();
                Assert.Equal(ping.TerminalId, (Guid)body["TerminalId"]);
                Assert.Equal("ping.v1", headers["cap-msg-name"].BytesToString());
                // If the header does not have exactly this invariant-culture format, ParseExact
                // throws and the test fails.
                var sentAt = DateTime.ParseExact(headers["cap-senttime"].BytesToString(), "MM/dd/yyyy HH:mm:ss",
                    CultureInfo.InvariantCulture);
                // The header must hold UTC time: a message sent at 12:00:30 UTC passes when
                // checked at 12:00:31 UTC.
                Assert.InRange(sentAt, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            }
        }

        [Fact]
        public void WithoutTheConfigFileTheDefaultIsUsedAndWrittenAsTemplate()
        {
            // The host is installed but has no config file, and the plug-in is never started.
            var host = new Plugin(withConfig: false).Host;
            var config = new MessageServiceConfig(host, new CachingService(), new LoggerConfiguration().CreateLogger()).Get();

            // Checking the prefix is enough to tell the default apart from LocalBroker, which
            // begins differently.
            Assert.StartsWith("eyJTZXJ2ZXIiOiJsaWNlbnNlLmV2by5wcm9tbyI", config.IikoWebServer);
            // The value that was read must also appear in the base.-prefixed template file written
            // to the configs directory.
            Assert.Contains(config.IikoWebServer,
                File.ReadAllText(Path.Combine(host.GetConfigsDirectoryPath(), "base.mcc_IikoWeb.config.xml")));
        }
    }
}
