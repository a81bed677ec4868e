/*
 * Declares a view data service for activity resource time interval requests whose entity type
 * argument is plain Object. Its only override, which copies entity values into view data, has an
 * empty body, so no entity value reaches the view data through this class.
 */
using System;
using System.Collections.Generic;

using CE = Ixtevo.Objectif.Components.EntityComponent.Entities;
using CER = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using COEER =  Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using CEEE = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Object as the entity type argument means the base class is not bound to any specific entity
    /// class here.
    /// </summary>
    public class ActivityResourceTimeIntervalRequestViewDataService : EntityViewDataServiceBase<ActivityResourceTimeIntervalRequestViewData, Object>
    {
        /// <summary>
        /// The body is empty: none of the arguments are read, including depth and filter, and
        /// resultViewData is left untouched.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityResourceTimeIntervalRequestViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
