/*
 * Fills SelectDomainUsersDialogData with a DomainUsersViews collection of DomainUsersViewData
 * items. The source list is new and empty, so the dialog is built from no entities, whatever the
 * session, parent or source holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class SelectDomainUsersDialogDataService : EntityViewDataServiceBase<SelectDomainUsersDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectDomainUsersDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildDepth = Math.Max(0, depth - 1);
            IEnumerable<object> domainUsers = new List<object>();

            // Depth and filter pass through unchanged. With an empty source, they shape no items
            // here.
            resultViewData.DomainUsersViews = ViewDataServiceFactory.QueryViewDataCollection<DomainUsersViewData>(session, domainUsers, depth, filter);
        }
    }
}
