/*
 * Maps a domain user to DomainUserViewData, but CopyFromEntity has an empty body, so no field of
 * the view data is set from the source or parent entity. The entity type is object, so the
 * signature accepts a source of any type.
 */
using System;
using System.Collections.Generic;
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
    public class DomainUserViewDataService : EntityViewDataServiceBase<DomainUserViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, DomainUserViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

        }
    }
}
