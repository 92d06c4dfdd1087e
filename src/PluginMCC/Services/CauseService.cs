/*
 * Keeps an observable list of delivery cancel causes built from the host's causes and rebuilds it
 * whenever the host reports a cause change. Each real cause with a name becomes a DTO. Its
 * visibility depends on whether its name contains the postponement constant, and its next screen
 * depends on whether it contains the no-dish text. If no entry matches the postponement or no-dish
 * text, a virtual entry is added that borrows the Id of the first cause whose name contains the
 * delete-data text. Lookups by name use case-insensitive substring matching and can also
 * synthesise such a virtual entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using DynamicData;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Wpf.Resources.Localization;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;

namespace Plugin.App.Services
{
    public  class CauseService : ICauseService
    {
        private readonly IOperationService _operationService;

        private readonly Resto.Front.Api.INotificationService _notificationService;

        private readonly SourceList<DeliveryCancelCauseDto> _cancelCauses =
            new SourceList<DeliveryCancelCauseDto>();

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        public CauseService(IOperationService operationService, Resto.Front.Api.INotificationService notificationService)
        {
            _operationService = operationService;
            _notificationService = notificationService;

            // Subscribed in the constructor, so host changes trigger a rebuild from the moment the
            // service is created, even before Start.
            _notificationService.DeliveryCancelCauseChanged
                .Subscribe(CauseChange)
                .DisposeWith(_disposable);
        }

        private void CauseChange(EntityChangedEventArgs<Resto.Front.Api.Data.Brd.IDeliveryCancelCause> eventArgs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Clearing before re-adding makes subscribers of CauseListConnect see a removal change
            // set, followed by an add, on every rebuild.
            if (_cancelCauses.Items.Any())
            {
                _cancelCauses.Clear();
            }

            // Causes with a null name are dropped, so every later Name.ToLower() call is non-null
            // for real entries.
            _cancelCauses.AddRange(_operationService.GetDeliveryCancelCauses().Where(q => q.Name != null).Select(
                s => new DeliveryCancelCauseDto()
                {
                    Id = s.Id, Name = s.Name, IsVisible = !s.Name.ToLower().Contains(GeneralConstantsService.CausePostponementOfDeliveryTime.ToLower()),
                    NavigateTo = s.Name.ToLower().Contains(Widget.CauseNoDish.ToLower()) ? OrderViewState.NoDishCause : OrderViewState.CauseComment,
                }));

            // Adds at most one hidden virtual cause (Take(1)). If no cause contains the
            // delete-data text, nothing is added.
            if (_cancelCauses.Items.FirstOrDefault(q => q.Name.ToLower().Contains(GeneralConstantsService.CausePostponementOfDeliveryTime.ToLower())) == null)
            {
                // The virtual entry reuses the real cause's Id, so choosing it still maps to an
                // existing host cause.
                _cancelCauses.AddRange(_cancelCauses.Items.Where(q=>q.Name.ToLower().Contains(Widget.DeleteData.ToLower())).Select(
                        s => new DeliveryCancelCauseDto()
                        {
                            Id = s.Id, Name = GeneralConstantsService.CausePostponementOfDeliveryTime, IsVisible = false, IsVirtual = true,
                            NavigateTo = OrderViewState.CauseComment
                        })
                    .Take(1));
            }

            // Same pattern as above, but the virtual no-dish entry is visible and navigates to the
            // no-dish screen.
            if (_cancelCauses.Items.FirstOrDefault(q => q.Name.ToLower().Contains(Widget.CauseNoDish.ToLower())) == null)
            {
                _cancelCauses.AddRange(_cancelCauses.Items.Where(q=>q.Name.ToLower().Contains(Widget.DeleteData.ToLower())).Select(
                        s => new DeliveryCancelCauseDto()
                        {
                            Id = s.Id, Name = Widget.CauseNoDish, IsVisible = true, IsVirtual = true,
                            NavigateTo = OrderViewState.NoDishCause
                        })
                    .Take(1));
            }
        }

        /// <summary>
        /// name must not be null. For example, causes "Late courier" and "Other" with name "late"
        /// return "Late courier", because the first substring match wins.
        /// </summary>
        public DeliveryCancelCauseDto GetCancelCause(string name)
        {
            var cancelCause =
                _cancelCauses.Items.FirstOrDefault(q => q.Name.ToLower().Contains(name.ToLower()));

            // When nothing matches, a visible virtual DTO named as requested is built from the
            // first delete-data cause. If there is none, the result is null.
            if (cancelCause == null)
            {
                cancelCause = _cancelCauses.Items.Where(q=>q.Name.ToLower().Contains(Widget.DeleteData.ToLower())).Select(
                    s => new DeliveryCancelCauseDto()
                    {
                        Id = s.Id, Name = name, IsVisible = true, IsVirtual = true
                    }).FirstOrDefault();
            }

            return cancelCause;
        }

        /// <summary>
        /// Subscribers get the current items first and then every later change set from rebuilds.
        /// </summary>
        public IObservable<IChangeSet<DeliveryCancelCauseDto>> CauseListConnect()
        {
            return _cancelCauses.Connect();
        }

        /// <summary>
        /// Returns a copy, so callers can keep it without seeing later rebuilds.
        /// </summary>
        public List<DeliveryCancelCauseDto> GetCancelCauseList()
        {
            return _cancelCauses.Items.ToList();
        }

        public void Start()
        {
            Initialize();
        }

        public void Stop()
        {
            _cancelCauses.Dispose();
        }

        public void Dispose()
        {
            _cancelCauses?.Dispose();
        }
    }
}
