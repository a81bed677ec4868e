/*
 * Turns a plain string, such as a requirement state name, into view data by copying it into Name.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class RequirementStateFromProjectViewDataService : EntityViewDataServiceBase<RequirementStateFromProjectViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementStateFromProjectViewData resultViewData, 
            object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Any non-string source, null included, leaves the view data unchanged; the parent,
            // depth and filter are not used.
            if ((sourceEntity != null) && (sourceEntity is string))
            {
                resultViewData.Name = (string)sourceEntity;
            }
        }

    }
}
