/*
 * Builds text-block view data for an entity or a revision. Both overrides fill the general control
 * part of resultViewData through QueryBaseViewData with FormControlViewData as the type argument.
 * No text-specific field is copied here.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormControlTextBlockViewDataService : EntityAndRevisionViewDataServiceBase<
                            FormControlTextBlockViewData,
                            object,
                            object>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            FormControlTextBlockViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
        }

        protected override void CopyFromEntityRevision(
            RiaSession session, 
            FormControlTextBlockViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            // The revision counterpart of the entity path, without an entity type.
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, depth, filter);
        }
    }
}
