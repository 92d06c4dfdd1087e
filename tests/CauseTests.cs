/*
 * Checks the cancel-cause list that ICauseService builds from the in-memory host's causes. Each
 * test builds a Plugin, edits Host.Causes or raises a host change, starts the plug-in and resolves
 * the service. The asserts fix the order of the list, which causes are virtual, which id a virtual
 * cause takes and which view each cause navigates to.
 */
using System;
using System.Linq;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Xunit;

namespace Plugin.Tests
{
    public class CauseTests
    {
        [Fact]
        public void WithoutANoDishCauseAVirtualOneTakesTheDeleteDataId()
        {
            using (var plugin = new Plugin())
            {
                // The list asserted below is expected to leave out this cause with a null name.
                plugin.Host.Causes.Add(new HostEntity(Guid.NewGuid(), null));
                plugin.Host.Causes.Add(new HostEntity(Guid.NewGuid(), "Опоздание курьера"));
                var service = plugin.Start().Resolve<ICauseService>();

                var causes = service.GetCancelCauseList();
                Assert.Equal(new[] { "Удаление данных", "Опоздание курьера", "Нет блюда" }, causes.Select(q => q.Name));
                // The last entry is a virtual no-dish cause that the host does not hold. It
                // carries the DeleteData cause's id and opens the NoDishCause view, while an
                // ordinary host cause opens CauseComment.
                var noDish = causes.Last();
                Assert.True(noDish.IsVirtual && noDish.IsVisible);
                Assert.Equal(plugin.DeleteData.Id, noDish.Id);
                Assert.Equal(OrderViewState.NoDishCause, noDish.NavigateTo);
                Assert.Equal(OrderViewState.CauseComment, causes[1].NavigateTo);
            }
        }

        [Fact]
        public void WithoutTheDeleteDataCauseNoEmptyCauseIsAdded()
        {
            foreach (var names in new[] { new string[0], new[] { "Опоздание курьера" } })
                using (var plugin = new Plugin())
                {
                    // After the clear the host has no DeleteData cause. For both an empty list and
                    // a one-cause list, the test expects no virtual cause to be added and a lookup
                    // of an unknown name to give null.
                    plugin.Host.Causes.Clear();
                    plugin.Host.Causes.AddRange(names.Select(q => new HostEntity(Guid.NewGuid(), q)));
                    var service = plugin.Start().Resolve<ICauseService>();

                    Assert.Equal(names, service.GetCancelCauseList().Select(q => q.Name));
                    Assert.Null(service.GetCancelCause("Клиент отказался"));
                }
        }

        [Fact]
        public void LookupFindsAnyCaseElseGivesAVirtualCause()
        {
            using (var plugin = new Plugin().Start())
            {
                var service = plugin.Resolve<ICauseService>();

                // An upper-case part of the name still finds the DeleteData cause. An unknown name
                // gives a virtual cause with that name and the DeleteData id.
                Assert.Equal(plugin.DeleteData.Id, service.GetCancelCause("УДАЛЕНИЕ").Id);
                var other = service.GetCancelCause("Клиент отказался");
                Assert.Equal("Клиент отказался", other.Name);
                Assert.Equal(plugin.DeleteData.Id, other.Id);
                Assert.True(other.IsVirtual);
            }
        }

        [Fact]
        public void AHostChangeRefreshesTheList()
        {
            using (var plugin = new Plugin().Start())
            {
                var service = plugin.Resolve<ICauseService>();
                var noDish = new HostEntity(Guid.NewGuid(), "Нет блюда в наличии");

                // ChangeCause raises the host event and the list is read straight after, so the
                // refresh must already have run by then. Single then shows that the real "Нет
                // блюда в наличии" cause has replaced the virtual one.
                plugin.Host.ChangeCause(noDish, EntityEventType.Created);

                var cause = service.GetCancelCauseList().Single(q => q.Name.Contains("Нет блюда"));
                Assert.Equal(noDish.Id, cause.Id);
                Assert.False(cause.IsVirtual);
                Assert.Equal(OrderViewState.NoDishCause, cause.NavigateTo);
            }
        }
    }
}
