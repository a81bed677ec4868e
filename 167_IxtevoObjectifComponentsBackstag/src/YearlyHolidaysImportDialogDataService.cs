/*
 * Serves the yearly holidays import dialog without binding it to a specific entity type. Its
 * CopyFromEntity override does nothing, so the dialog data is returned exactly as it was
 * constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class YearlyHolidaysImportDialogDataService : EntityViewDataServiceBase<YearlyHolidaysImportDialogData, object>
    {
        /// <summary>
        /// Source entity, parent, depth and filter are all ignored here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, YearlyHolidaysImportDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

    }
}
