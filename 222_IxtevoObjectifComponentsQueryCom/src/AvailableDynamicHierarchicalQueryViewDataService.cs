/*
 * Fills an AvailableDynamicHierarchicalQueryViewData from an
 * AvailableHierarchicalQueryForStereotype link. It copies the id and name of the linked
 * hierarchical query and stereotype, and takes the owner id from the link's context element
 * configuration. When no source entity is given, only the owner id is set, and it comes from the
 * parent entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class AvailableDynamicHierarchicalQueryViewDataService
        : EntityViewDataServiceBase<AvailableDynamicHierarchicalQueryViewData, AvailableHierarchicalQueryForStereotype>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            AvailableDynamicHierarchicalQueryViewData resultViewData,
            object parentEntity,
            AvailableHierarchicalQueryForStereotype sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Each reference is checked on its own. A link that lacks its query or stereotype
            // leaves just those id and name fields at their defaults, and the other fields are
            // still filled.
            if (sourceEntity != null)
            {
                if (sourceEntity.HierarchicalQuery != null)
                {
                    resultViewData.ContextHierarchicalQueryId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
                    resultViewData.ContextHierarchicalQueryName = sourceEntity.HierarchicalQuery.Name;
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.ContextElementConfiguration != null)
                {
                    // The owner is the context element configuration the link belongs to, not the
                    // query or the stereotype.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ContextElementConfiguration);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, the parent entity's id is used as the owner id, so the
                // view data still records where it belongs.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
