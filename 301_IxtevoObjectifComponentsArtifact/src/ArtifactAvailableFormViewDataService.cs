/*
 * Fills an ArtifactAvailableFormViewData from a FormInfo: the form's id and name, the id and name
 * of the form's StereoType, the id and name of the entity context stereotype, and that
 * stereotype's hierarchy. Ids come from EntityService.GetEntityId against the given session, and
 * parentEntity, entityType, depth and filter are not read.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices.DataObjects;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;


namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    public class ArtifactAvailableFormViewDataService : EntityViewDataServiceBase<ArtifactAvailableFormViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ArtifactAvailableFormViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The source arrives as object, and any source that is not a FormInfo, including null,
            // leaves the view data untouched.
            FormInfo formInfo = sourceEntity as FormInfo;

            if (formInfo == null)
            {
                return;
            }

            resultViewData.FormId = EntityService.GetEntityId(session, formInfo.Form);
            resultViewData.FormName = formInfo.Form.Name;
            resultViewData.FormContextStereoTypeId = EntityService.GetEntityId(session, formInfo.Form.StereoType);
            resultViewData.FormContextStereoTypeName = formInfo.Form.StereoType.Name;
            resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, formInfo.EntityContextStereoType);
            resultViewData.ContextStereoTypeName = formInfo.EntityContextStereoType.Name;
            // The hierarchy is computed from the context stereotype, not from the form's own
            // stereotype.
            resultViewData.StereoTypeHierarchy = formInfo.EntityContextStereoType.GetStereoTypeHierarchy(session);

        }
    }
}
