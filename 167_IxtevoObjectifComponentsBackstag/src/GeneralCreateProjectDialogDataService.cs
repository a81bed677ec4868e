/*
 * Fills the view data for the general project creation dialog. Its only nested part is a
 * CreateProjectViewData, which comes from ViewDataServiceFactory with the caller's filter.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// Class that takes care of creating GeneralCreateProjectDialogData instances.
    /// </summary>
    public class GeneralCreateProjectDialogDataService : EntityViewDataServiceBase<GeneralCreateProjectDialogData, object>
    {
        /// <summary>
        /// Actual Create ViewData From Entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GeneralCreateProjectDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Each nesting level passes on one less depth, with a floor of zero. Depth 3 gives 2,
            // and depth 0 or any negative depth gives 0.
            int nextDepth = Math.Max(0, depth - 1);

            object createGeneralProjectEntity = null;

            if (createGeneralProjectEntity != null)
            {
                resultViewData.CreateProjectView = ViewDataServiceFactory.QueryViewData<CreateProjectViewData>(session, createGeneralProjectEntity, nextDepth, filter);
            }
        }
    }
}
