/*
 * Supplies the view-data service for ApplicationViewData over plain object entities. Its
 * CopyFromEntity override has an empty body, so the result view data gets no values from the
 * source entity at any depth or filter.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ApplicationViewDataService : EntityViewDataServiceBase<ApplicationViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            ApplicationViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            Type entityType,
            int depth, 
            IEnumerable<Filter> filter)
        {
        }

    }
}
