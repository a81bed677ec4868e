/*
 * Fills the replace request dialog view data for a project user with that user's availabilities,
 * loaded one depth level lower. The entity type is object, so the source is tested with an as
 * cast; a null source or any type other than ProjectUser leaves the view data unchanged.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ReplaceRequestDialogProjectUserViewDataService : RiaFramework.RiaServices.EntityViewDataServiceBase<ReplaceRequestDialogProjectUserViewData, object>
    {
        protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, ReplaceRequestDialogProjectUserViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // One level shallower, clamped at zero: depth 2 loads availabilities at depth 1, depth
            // 0 stays 0.
            var decreasedDepth = Math.Max(0, depth - 1);

            ProjectUser sourceUser = sourceEntity as ProjectUser;

        
        if (sourceUser != null)
            {
            resultViewData.ProjectUserAvailabilities = ViewDataServiceFactory.QueryViewData<ProjectUserAvailabilitiesViewData>(session, sourceUser, decreasedDepth, filter);
        }
    }
    }
}
