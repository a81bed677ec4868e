/*
 * Builds a slim view of a form reference from either the live FormReference or a
 * FormReferenceRevision: its control name, reference kind, query-instance id and owner id. Both
 * copy methods read the source's fields and turn related entities into ids through
 * EntityService.GetEntityId with the current session. When a related entity is null, the matching
 * id is left untouched.
 */
#region Using

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormReferenceQueryInstanceIdViewDataService 
        : EntityAndRevisionViewDataServiceBase<FormReferenceQueryInstanceIdViewData, FormReference, FormReferenceRevision>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            FormReferenceQueryInstanceIdViewData resultViewData,
            object parentEntity,
            FormReference sourceEntity,
            Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            // With a null source, only OwnerEntityId is set, taken from parentEntity when one is
            // given; all other fields keep their defaults.
            if (sourceEntity != null)
            {
                resultViewData.ControlName = sourceEntity.ControlName;
                resultViewData.ReferenceKind = sourceEntity.ReferenceKind;

                if (sourceEntity.QueryInstance != null)
                {
                    resultViewData.QueryInstanceId = EntityService.GetEntityId(session, sourceEntity.QueryInstance);
                }

                // The entity's own Owner is used here; parentEntity is read only in the
                // null-source branch.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyFromEntityRevision(
            RiaSession session,
            FormReferenceQueryInstanceIdViewData resultViewData,
            object parentEntity,
            FormReferenceRevision sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            // This path never sets OwnerEntityId, not even from parentEntity, and a null revision
            // leaves the view data wholly untouched.
            if (sourceEntity != null)
            {
                resultViewData.ControlName = sourceEntity.ControlName;
                resultViewData.ReferenceKind = sourceEntity.ReferenceKind;

                if (sourceEntity.QueryInstance != null)
                {
                    resultViewData.QueryInstanceId = EntityService.GetEntityId(session, sourceEntity.QueryInstance);
                }
            }
        }
    }
}
