/*
 * Maps the link between a requirements-diagram lane and one node in it to view data. It creates
 * such links only under a lane, and writes back only the referenced node. Live references report
 * both node id and owning lane id; revisions report only the node id. A new reference gets its
 * lane when created, so CopyToEntity never changes which lane it belongs to.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// The reference from a requirements-diagram lane to a node lying in it, as the lane's service reads
    /// and saves its LaneNodeReferences.
    /// </summary>
    public class RequirementsDiagramLaneNodeReferenceViewDataService : EntityAndRevisionViewDataServiceBase<RequirementsDiagramLaneNodeReferenceViewData, RequirementsDiagramLaneNodeReference, RequirementsDiagramLaneNodeReferenceRevision>
    {
        /// <summary>
        /// For an existing reference, the node and lane ids are each set only when present. For a
        /// reference not yet created, the owner id comes from parentEntity, so the view data
        /// already names the lane that will hold it.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementsDiagramLaneNodeReferenceViewData resultViewData, object parentEntity, RequirementsDiagramLaneNodeReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.AbstractDiagramNode != null)
                {
                    resultViewData.NodeId = EntityService.GetEntityId(session, sourceEntity.Instance.AbstractDiagramNode);
                }

                if (sourceEntity.RequirementsDiagramLane != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagramLane);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, RequirementsDiagramLaneNodeReference targetEntity, RequirementsDiagramLaneNodeReferenceViewData sourceViewData)
        {
            // The node is looked up by NodeId as an IAbstractDiagramNode and replaces whatever
            // node the reference held before; nothing is saved here.
            targetEntity.Instance.AbstractDiagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(session, sourceViewData.NodeId);
        }

        protected override RequirementsDiagramLaneNodeReference CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementsDiagramLaneNodeReference result = null;
            // Any parent other than a RequirementsDiagramLane, null included, yields null, because
            // the is test fails.
            if (parentEntity is RequirementsDiagramLane)
            {
                result = new RequirementsDiagramLaneNodeReference(session) { RequirementsDiagramLane = (RequirementsDiagramLane)parentEntity };
            }
            return result;
        }

        protected override void CopyFromEntityRevision(RiaSession session, RequirementsDiagramLaneNodeReferenceViewData resultViewData, object parentEntity, RequirementsDiagramLaneNodeReferenceRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Revisions carry only the node id; OwnerEntityId stays unset on this path.
            if (sourceEntity != null && sourceEntity.Instance.AbstractDiagramNode != null)
            {
                resultViewData.NodeId = EntityService.GetEntityId(session, sourceEntity.Instance.AbstractDiagramNode);
            }
        }
    }
}
