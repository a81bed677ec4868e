/*
 * Builds state-control view data for entities only. It delegates entirely to QueryBaseViewData
 * with FormControlViewData as the type argument, which fills the general control part of
 * resultViewData. No state-specific field is copied here.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormControlStateViewDataService : EntityViewDataServiceBase<
                            FormControlStateViewData,
                            object>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            FormControlStateViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
        }
    }
}
