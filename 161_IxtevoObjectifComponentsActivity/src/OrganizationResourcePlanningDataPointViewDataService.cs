/*
 * Data point view data receives no fields from a source object here. The chart and tile services
 * in this document take their points ready-made from the calculation command's result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class OrganizationResourcePlanningDataPointViewDataService : EntityViewDataServiceBase<OrganizationResourcePlanningDataPointViewData, object>
    {
		
        /// <summary>
        /// Leaves resultViewData exactly as it was created.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, OrganizationResourcePlanningDataPointViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
		
    }
}
