/*
 * Maps a use case extension point relationship to ExtensionPointViewData, for both live entities
 * and revisions. Both read paths copy the target extension point's id and the name taken from its
 * Instance. Only the live path records an owner: the extends relationship, or the parent entity
 * when there is no relationship.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class ExtensionPointViewDataService : EntityAndRevisionViewDataServiceBase<ExtensionPointViewData, UseCaseExtensionPointRelationship, UseCaseExtensionPointRelationshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ExtensionPointViewData resultViewData, object parentEntity, UseCaseExtensionPointRelationship sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.TargetExtensionPoint != null)
                {
                    resultViewData.ExtensionPointId = EntityService.GetEntityId(session, sourceEntity.TargetExtensionPoint);
                    // The id comes from TargetExtensionPoint itself, while the name is read from
                    // its Instance.
                    resultViewData.ExtensionPointName = sourceEntity.TargetExtensionPoint.Instance.Name;
                }
                if (sourceEntity.ExtendsRelationship != null)
                {
                    // The owner here is the extends relationship, so OwnerEntityId points at that
                    // relationship rather than at a use case.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ExtendsRelationship);
                }
            }
            else if (parentEntity != null)
            {
                // With no relationship, the parent entity supplies the owner id; a null parent
                // leaves it unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyFromEntityRevision(RiaSession session, ExtensionPointViewData resultViewData, object parentEntity, UseCaseExtensionPointRelationshipRevision sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            // The revision path copies only the extension point fields. It never sets
            // OwnerEntityId, and it leaves the view data unchanged when the revision or its target
            // is null.
            if (sourceEntity != null && sourceEntity.TargetExtensionPoint != null)
            { 
                resultViewData.ExtensionPointId = EntityService.GetEntityId(session, sourceEntity.TargetExtensionPoint);
                resultViewData.ExtensionPointName = sourceEntity.TargetExtensionPoint.Instance.Name;
            }
        }
    }
}
