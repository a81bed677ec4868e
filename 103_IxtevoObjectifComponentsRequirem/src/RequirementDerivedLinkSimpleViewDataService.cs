/*
 * Fills RequirementDerivedLinkSimpleViewData from a RequirementDerivedLink or its revision. Each
 * path copies the waypoint string, the edge join kind, and the derived relationship's id and
 * stereotype, resolving ids through EntityService.GetEntityId in the given session. Only the
 * entity path fills OwnerEntityId: from a requirements diagram, else a block diagram, else from
 * the parent entity when there is no link at all.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class RequirementDerivedLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDerivedLinkSimpleViewData, RequirementDerivedLink, RequirementDerivedLinkRevision>
    {
        /// <summary>
        /// Ignores depth, entityType and filter. When both sourceEntity and parentEntity are null,
        /// resultViewData is not touched.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementDerivedLinkSimpleViewData resultViewData, 
            object parentEntity, RequirementDerivedLink sourceEntity, System.Type entityType, int depth,
            IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.DerivedReqRship != null)
                {
                    // A stereotype contributes both its id and its name; without one, both fields
                    // keep prior values, but the relationship id is still written.
                    if (sourceEntity.DerivedReqRship.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.DerivedReqRship.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.DerivedReqRship.Instance.StereoType.Name;
                    }
                    resultViewData.DerivedReqRshipId = EntityService.GetEntityId(session, sourceEntity.DerivedReqRship);
                }
                // The check order decides the owner. For example, a link whose RequirementsDiagram
                // and BlockDiagram are both set takes the requirements diagram's id. If both are
                // null, OwnerEntityId stays as before.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                else if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }

            }
            else if (parentEntity != null)
            {
                // Lacking a link, the owner id is taken from the parent entity the caller
                // supplied.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies the same fields as CopyFromEntity for a revision. It never sets OwnerEntityId and
        /// does nothing with parentEntity, even when sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementDerivedLinkSimpleViewData resultViewData, 
            object parentEntity, RequirementDerivedLinkRevision sourceEntity, int depth,
            IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.DerivedReqRship != null)
                {
                    if (sourceEntity.DerivedReqRship.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.DerivedReqRship.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.DerivedReqRship.Instance.StereoType.Name;
                    }
                    resultViewData.DerivedReqRshipId = EntityService.GetEntityId(session, sourceEntity.DerivedReqRship);
                }
            }
        }
    }
}
