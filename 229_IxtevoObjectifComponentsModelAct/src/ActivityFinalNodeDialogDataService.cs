/*
 * Converts between the ActivityFinalNode entity and its dialog view data, and creates new nodes
 * under a parent. CopyFromEntity fills the dialog either from an existing node, querying the
 * nested base node and activity element dialogs through ViewDataServiceFactory, or, when there is
 * no node yet, with nested dialogs set up by InitViewData. CopyToEntity works the other way: it
 * writes the base node data to the instance, relinks, inserts or clears the activity element, and
 * then saves the node. CreateEntity builds a fresh node attached to a diagram, to an element, or
 * to the instance inside a wrapper.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// The data service for the IDialogData ActivityFinalNodeDialogData.
    /// </summary>
    public class ActivityFinalNodeDialogDataService : EntityViewDataServiceBase<ActivityFinalNodeDialogData, ActivityFinalNode>
    {
        #region Protected methods
        protected override void CopyFromEntity(RiaSession session, ActivityFinalNodeDialogData resultViewData, object parentEntity, ActivityFinalNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested dialogs load one level shallower, clamped at zero: depth 2 gives 1, and depth
            // 0 stays 0 rather than going to -1.
            int childDepth = Math.Max(0, depth - 1);
            // The parent is kept under this name only to seed the new activity element dialog in
            // the branch where there is no source node.
            object activityDiagram = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are fetched only when depth is 1, which is when the element
                // dialog below is queried at depth 0; at any other depth null is passed on.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // The base node dialog reads the wrapped Instance at this dialog's own depth, not
                // at childDepth.
                resultViewData.BaseNodeDialog = ViewDataServiceFactory.QueryViewData<BaseNodeDialogData>(session, sourceEntity.Instance, entityType, depth, filter);

                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityFinalElementDialogData>(session, sourceEntity.ActivityElement, childDepth, filter, grandChildCounts);
                }

                if (sourceEntity.ActivityDiagram != null)
                {
                    // The owner is the node's diagram; a node with no diagram leaves OwnerEntityId
                    // unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {
                // With no source entity the dialog is for a node not yet created, so the owner id
                // comes from the given parent, if there is one.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Both nested dialogs come from InitViewData instead of a query, because there is
                // no stored entity to read.
                resultViewData.BaseNodeDialog = ViewDataServiceFactory.InitViewData<BaseNodeDialogData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityFinalElementDialogData>(session, activityDiagram, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityFinalNode targetEntity, ActivityFinalNodeDialogData sourceViewData)
        {
            // A null base node dialog leaves the instance data unchanged.
            if (sourceViewData.BaseNodeDialog != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.BaseNodeDialog);
            }

            // ActivityElement
            if (sourceViewData.ActivityElement == null)
            {
                // A null element dialog removes the link only; the element entity itself is not
                // touched here.
                targetEntity.ActivityElement = null;            
            }
            else if (sourceViewData.ActivityElement.IsTransient)
            {
                // A transient dialog describes an element that is not stored yet, so it is
                // inserted first and the returned id is used to load the entity to link.
                EntityId activityElementEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
                targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, activityElementEntityId);
            }
            else
            {
                // For a stored element the link is replaced only when the node has none or points
                // at a different id; in both cases the element's own data is then updated from its
                // dialog.
                if (targetEntity.ActivityElement == null || sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
                {
                    targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
            }

            // The node is saved last, after every change to it and to its element link.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityFinalNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityFinalNode entity = null;

            // The first matching parent type wins: a diagram becomes the node's owner, and a plain
            // element becomes the parent of its Instance.
            if (parentEntity is ActivityDiagram)
            {
                ActivityDiagram activityDiagram = (ActivityDiagram)parentEntity;
                entity = new ActivityFinalNode(session);
                entity.ActivityDiagram = activityDiagram;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new ActivityFinalNode(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Any other parent type gives null.
            return entity;
        }
    }
    #endregion
}
