/*
 * Cancel-cause catalogue: a lookup by name, the full list, a DynamicData change stream of that
 * list, and Start and Stop around its use.
 */
using System;
using System.Collections.Generic;
using DynamicData;
using Plugin.App.Models;

namespace Plugin.App.Interfaces
{
    public interface ICauseService
    {
        DeliveryCancelCauseDto GetCancelCause(string name);
        IObservable<IChangeSet<DeliveryCancelCauseDto>> CauseListConnect();
        List<DeliveryCancelCauseDto> GetCancelCauseList();
        void Start();
        void Stop();
    }
}
