/*
 * Provides the view-data service for QueryViewData over untyped entities. Its copy step is empty,
 * so nothing from the source or parent entity is written into the view data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class QueryViewDataService : EntityViewDataServiceBase<QueryViewData, object>
    {
        /// <summary>
        /// Leaves resultViewData untouched at any depth or filter, including when sourceEntity is
        /// null.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, QueryViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
