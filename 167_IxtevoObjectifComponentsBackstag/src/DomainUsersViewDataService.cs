/*
 * Fills DomainUsersViewData with a DomainUsers collection of DomainUserViewData items. The source
 * list is a new, empty list, so the collection is built from no entities, whatever the session,
 * parent or source holds.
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
    public class DomainUsersViewDataService : EntityViewDataServiceBase<DomainUsersViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, DomainUsersViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildDepth = Math.Max(0, depth - 1);
            IEnumerable<object> domainUsers = new List<object>();

            // Depth and filter pass through unchanged. Even if items were supplied,
            // DomainUserViewDataService copies nothing into them.
            resultViewData.DomainUsers = ViewDataServiceFactory.QueryViewDataCollection<DomainUserViewData>(session, domainUsers, depth, filter);
        }
    }
}
