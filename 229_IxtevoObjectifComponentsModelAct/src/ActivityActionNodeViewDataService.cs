/*
 * Maps ActivityActionNode entities and their revisions to the node's diagram view data: position,
 * size, z-order, stereotype and the linked activity element as semantic view data. CopyFromEntity
 * and CopyFromEntityRevision read the same fields. The revision path only runs when a revision
 * exists and never sets an owner or initializes defaults. CopyToEntity writes the geometry back
 * onto the Instance, then clears, inserts or re-links the activity element and saves the node. New
 * nodes are attached to a diagram or element parent and given the stereotype looked up by name.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
   public class ActivityActionNodeViewDataService
        : EntityAndRevisionViewDataServiceBase<ActivityActionNodeViewData, ActivityActionNode, ActivityActionNodeRevision>
    {
        #region Protected
        protected override void CopyFromEntity(RiaSession session, ActivityActionNodeViewData resultViewData, Object parentEntity, ActivityActionNode sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Children are read one level shallower, never below 0: depth 2 gives 1, depth 0 stays
            // 0.
            Int32 childDepth = Math.Max(0, depth - 1);

            // Unlike the dialog service, the parent is never swapped for a diagram's Activity
            // here, so a missing node's element is initialized against the parent itself.
            Object activityParentEntity = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts sourceEntityGrandChildCounts = null;
                // Grandchild counts are computed only at depth 1 and passed to the element query;
                // other depths pass null.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    sourceEntityGrandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                // Geometry and z-order come from the node's Instance, not from the node wrapper.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Height = sourceEntity.Instance.Height;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                // Stereotype id and name are filled only when a stereotype is set; otherwise the
                // view data keeps its defaults.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityActionNodeSemanticViewData>(session, sourceEntity.ActivityElement, childDepth, filter, sourceEntityGrandChildCounts);
                }

                if (sourceEntity.ActivityDiagram != null)
                {
                    // OwnerEntityId is taken from the node's diagram only when the node has one.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {

                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // With no node to read, only the owner and a fresh element are prepared; geometry
                // and stereotype fields stay at their defaults.
                resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityActionNodeSemanticViewData>(session, activityParentEntity, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityActionNode targetEntity, ActivityActionNodeViewData sourceViewData)
        {
            // Only geometry and z-order are written back; the stereotype fields read in
            // CopyFromEntity are not copied to the entity.
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Height = sourceViewData.Height;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            //check the viewtype of the activityelement, in case it is empty, the user changed it. if not only update values
            if (sourceViewData.ActivityElement == null)
            {
                // A null element clears the node's element reference.
                targetEntity.ActivityElement = null;
            }
            else if (sourceViewData.ActivityElement.IsTransient)
            {
                // A transient element is inserted first, and the resulting id is used to load and
                // link the stored entity.
                EntityId _activityElementId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);

                targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, _activityElementId);
            }
            else
            {
                // Re-linking happens only when the node has no element or points at a different
                // id; the element's values are updated either way.
                if (targetEntity.ActivityElement == null
                    || sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
                {
                    targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
            }
            // The node is saved after every element branch, so the geometry changes above are
            // persisted in the same call.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityActionNode CreateEntity(RiaSession session, Object parentEntity, ActivityActionNodeViewData sourceViewData)
        {
            // Like the dialog service, this calls the local overload; unlike it, it picks the
            // stereotype by name.
            ActivityActionNode sourceEntity = CreateEntity(session, parentEntity);
            sourceEntity.Name = String.Empty;
            sourceEntity.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, ModelActivityCommon.STEREOTYPE.ACTIVITY_ACTION_NODE);
            return sourceEntity;
        }

        /// <summary>
        /// Returns null for a parent that is neither a diagram, an element nor a domain entity
        /// wrapper; a wrapper is unwrapped and handled recursively.
        /// </summary>
        protected override ActivityActionNode CreateEntity(RiaSession session, Object parentEntity)
        {
            ActivityActionNode entity = null;
            if (parentEntity is ActivityDiagram)
            {
                ActivityDiagram parentDiagram = (ActivityDiagram)parentEntity;
                entity = new ActivityActionNode(session);
                entity.ActivityDiagram = parentDiagram;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new ActivityActionNode(session);
                // Under a plain element, the parent goes on the node's Instance rather than on
                // ActivityDiagram.
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Reads the same fields as CopyFromEntity but from a revision. With a null revision
        /// nothing is written, and OwnerEntityId is never set on this path.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityActionNodeViewData resultViewData, Object parentEntity, ActivityActionNodeRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            Int32 childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts sourceEntityGrandChildCounts = null;
                if (depth == 1)
                {
                    // The grandchild counts use the revision's own id, looked up through
                    // EntityService.
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    sourceEntityGrandChildCounts = GetGrandChildCounts(session, sourceEntityId);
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
                    // The element is queried from the revision's ActivityElement with the
                    // shallower depth and the counts gathered above.
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityActionNodeSemanticViewData>(session, sourceEntity.ActivityElement, childDepth, filter, sourceEntityGrandChildCounts);
                }
            }
        }
        #endregion
    }
}
