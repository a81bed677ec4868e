/*
 * Converts activity final nodes, both live entities and their stored revisions, into
 * ActivityFinalNodeViewData and writes edited view data back. Reading copies the diagram geometry
 * and stereotype from the node's Instance and hands the nested semantic element to
 * ViewDataServiceFactory with one less level of depth. Writing copies the geometry back, then
 * inserts, relinks or updates the semantic element before saving the node. New nodes are attached
 * either to an ActivityDiagram or to an IElement parent, unwrapping entity wrappers first, and get
 * a blank name and the global final-node stereotype.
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
    /// Supplies the per-type copy and create steps; the generic arguments bind the view data, live
    /// entity and revision types these overrides receive.
    /// </summary>
    public class ActivityFinalNodeViewDataService : EntityAndRevisionViewDataServiceBase<ActivityFinalNodeViewData, ActivityFinalNode, ActivityFinalNodeRevision>
    {
        #region Methods

        /// <summary>
        /// With a source entity, fills the view data from it; with none, prepares a fresh view data
        /// for a node about to be created under parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityFinalNodeViewData resultViewData, object parentEntity, ActivityFinalNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Each nested level uses up one unit of depth: depth 3 loads the child at 2, while
            // depth 1 and depth 0 both load it at 0, because the clamp stops the value going
            // negative.
            int depthChild = Math.Max(0, depth - 1);
            object parentEntityChild = parentEntity;
            if (sourceEntity != null)
            {
                // Counts are fetched only at depth 1, whose child is queried at depth 0; at every
                // other depth null is passed to the child query.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                // Position, size and stacking order are read from Instance, not from the node
                // itself.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                // With no stereotype, StereoTypeId and StereoTypeName keep whatever value the view
                // data already had.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityFinalNodeSemanticViewData>(session, sourceEntity.ActivityElement, depthChild, filter, grandChildCounts);
                }
                // OwnerEntityId is set only from a diagram parent, so a node placed under an
                // IElement through Instance.Parent gets no owner id here.
                if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // The blank view data always gets a semantic child, initialised against the same
                // parent and depth budget.
                resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityFinalNodeSemanticViewData>(session, parentEntityChild, depthChild, filter);
            }
        }

        /// <summary>
        /// Writes back only geometry and the semantic element link; the name and stereotype are not
        /// taken from the view data.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ActivityFinalNode targetEntity, ActivityFinalNodeViewData sourceViewData)
        {
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            if (sourceViewData.ActivityElement == null)
            {
                targetEntity.ActivityElement = null;
            }
            else if (sourceViewData.ActivityElement.IsTransient)
            {
                // A transient child is persisted first, and the node is then pointed at the entity
                // loaded by the returned id, so it never refers to an unsaved object.
                EntityId savedId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
                targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, savedId);
            }
            else
            {
                // The reference is replaced only when it is missing or points at a different id;
                // in either case the child's own fields are then updated from its view data.
                if (targetEntity.ActivityElement == null || sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
                {
                    targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
            }
            // Saving comes last so the stored node includes the element link settled above.
            session.SaveOrUpdate(targetEntity);
        }

        #endregion Methods

        /// <summary>
        /// Only the parent decides where the node goes; no field of sourceViewData is copied at
        /// creation.
        /// </summary>
        protected override ActivityFinalNode CreateEntity(RiaSession session, object parentEntity, ActivityFinalNodeViewData sourceViewData)
        {
            ActivityFinalNode sourceEntity = CreateEntity(session, parentEntity);
            sourceEntity.Name = string.Empty;
            sourceEntity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.ACTIVITY_FINAL_NODE);
            
            return sourceEntity;
        }

        protected override ActivityFinalNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityFinalNode entity = null;
            // The diagram check comes first, so a parent that matched both tests would be treated
            // as a diagram.
            if (parentEntity is ActivityDiagram)
            {
                ActivityDiagram parentEntityTmp = (ActivityDiagram)parentEntity;
                entity = new ActivityFinalNode(session);
                entity.ActivityDiagram = parentEntityTmp;
            }
            else if (parentEntity is IElement)
            {
                IElement parentEntityTmp = (IElement)parentEntity;
                entity = new ActivityFinalNode(session);
                entity.Instance.Parent = parentEntityTmp;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null is returned when the parent, or a wrapper's inner instance, matches none of the
            // branches.
            return entity;
        }

        protected override void CopyFromEntityRevision(RiaSession session, ActivityFinalNodeViewData resultViewData, object parentEntity, ActivityFinalNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The same depth rule as for live entities: depth 1 or below gives the child depth 0.
            int depthChild = Math.Max(0, depth - 1);
            // Unlike the live-entity path, a null revision leaves the view data untouched, and no
            // owner id is filled in.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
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
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityFinalNodeSemanticViewData>(session, sourceEntity.ActivityElement, depthChild, filter, grandChildCounts);
                }
            }
        }
    }
}
