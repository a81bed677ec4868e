/*
 * Converts activity flow final nodes, both live entities and their stored revisions, into
 * ActivityFlowFinalNodeViewData and writes edited view data back. Reading takes position, size,
 * z-order and stereotype from the node's Instance and delegates the nested semantic element to
 * ViewDataServiceFactory at a depth reduced by one. Writing applies the geometry, resolves the
 * semantic element by clearing, inserting or relinking and updating it, and then saves the node.
 * Creation places the node under an ActivityDiagram or an IElement, unwrapping entity wrappers,
 * and gives it an empty name and the global flow-final stereotype.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Holds only per-type overrides; the generic arguments fix the view data, live entity and
    /// revision types passed to them.
    /// </summary>
    public class ActivityFlowFinalNodeViewDataService : EntityAndRevisionViewDataServiceBase<ActivityFlowFinalNodeViewData, ActivityFlowFinalNode, ActivityFlowFinalNodeRevision>
    {
        #region Methods

        /// <summary>
        /// Fills the view data from an existing node, or, when sourceEntity is null, builds a blank
        /// one for a new node under parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityFlowFinalNodeViewData resultViewData, object parentEntity, ActivityFlowFinalNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Each nested level consumes one unit of depth; for example depth 2 loads the semantic
            // child at 1, and depth 0 stays at 0 instead of becoming -1.
            int depthChild = Math.Max(0, depth - 1);
            object parentEntityChild = parentEntity;
            if (sourceEntity != null)
            {
                // Only at depth 1, where the child is queried at depth 0, are grandchild counts
                // looked up; at other depths the child query receives null.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                // Geometry comes from Instance rather than from the node object.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                // When the stereotype is missing, the stereotype id and name fields are simply not
                // assigned.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityFlowFinalNodeSemanticViewData>(session, sourceEntity.ActivityElement, depthChild, filter, grandChildCounts);
                }
                // The owner id is taken only from the diagram, so nodes parented through
                // Instance.Parent leave OwnerEntityId unset on this path.
                if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {
                // For a blank view data the owner is the given parent, when one is supplied.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // A semantic child view data is always created for the blank node, using the same
                // parent and the reduced depth.
                resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityFlowFinalNodeSemanticViewData>(session, parentEntityChild, depthChild, filter);
            }
        }

        /// <summary>
        /// Only geometry and the semantic element link are written; name and stereotype changes in
        /// the view data are not applied.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ActivityFlowFinalNode targetEntity, ActivityFlowFinalNodeViewData sourceViewData)
        {
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            // Three cases: a removed child clears the link, a new child is inserted, and an
            // existing child is relinked if needed and then updated.
            if (sourceViewData.ActivityElement == null)
            {
                targetEntity.ActivityElement = null;
            }
            else if (sourceViewData.ActivityElement.IsTransient)
            {
                // The child is inserted before the node refers to it, and the node then holds the
                // entity loaded by the id the insert returned.
                EntityId savedId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
                targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, savedId);
            }
            else
            {
                // A fresh lookup happens only if no element is linked yet or its id differs from
                // the one in the view data.
                if (targetEntity.ActivityElement == null || sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
                {
                    targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
            }
            // Saved after the link is settled, so the persisted node carries the current element
            // reference.
            session.SaveOrUpdate(targetEntity);
        }

        #endregion Methods

        /// <summary>
        /// Placement comes from the parent alone; the view data's values are not applied when the
        /// entity is built.
        /// </summary>
        protected override ActivityFlowFinalNode CreateEntity(RiaSession session, object parentEntity, ActivityFlowFinalNodeViewData sourceViewData)
        {
            ActivityFlowFinalNode sourceEntity = CreateEntity(session, parentEntity);
            sourceEntity.Name = string.Empty;
            sourceEntity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.ACTIVITY_FLOW_FINAL_NODE);
            
            return sourceEntity;
        }

        protected override ActivityFlowFinalNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityFlowFinalNode entity = null;
            // Diagram parents are tested before IElement parents, so the diagram branch takes
            // precedence.
            if (parentEntity is ActivityDiagram)
            {
                ActivityDiagram parentEntityTmp = (ActivityDiagram)parentEntity;
                entity = new ActivityFlowFinalNode(session);
                entity.ActivityDiagram = parentEntityTmp;
            }
            else if (parentEntity is IElement)
            {
                IElement parentEntityTmp = (IElement)parentEntity;
                entity = new ActivityFlowFinalNode(session);
                entity.Instance.Parent = parentEntityTmp;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Returns null if neither the parent nor a wrapper's inner instance fits any branch.
            return entity;
        }

        /// <summary>
        /// Mirrors the live-entity read for a revision, but sets no owner id and does nothing when
        /// the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityFlowFinalNodeViewData resultViewData, object parentEntity, ActivityFlowFinalNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int depthChild = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up only at depth 1, matching the rule for live
                // entities.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityFlowFinalNodeSemanticViewData>(session, sourceEntity.ActivityElement, depthChild, filter, grandChildCounts);
                }
            }
        }
    }
}
