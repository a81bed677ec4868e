/*
 * Maps the ActivityFlowFinalNode entity to and from its dialog view data, and creates such nodes
 * under a parent. When a node exists, CopyFromEntity loads the nested base node dialog and the
 * flow final element dialog through ViewDataServiceFactory; when none exists, it sets them up with
 * InitViewData for a new node. CopyToEntity pushes the base node data into the instance, updates
 * the element link in one of three ways, and saves the node. CreateEntity attaches a new node to a
 * diagram, to an element, or to the unwrapped instance of a wrapper.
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

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// The data service for the IDialogData ActivityFlowFinalNodeDialogData.
    /// </summary>
    public class ActivityFlowFinalNodeDialogDataService : EntityViewDataServiceBase<ActivityFlowFinalNodeDialogData, ActivityFlowFinalNode>
    {
        #region Protected methods
        protected override void CopyFromEntity(RiaSession session, ActivityFlowFinalNodeDialogData resultViewData, object parentEntity, ActivityFlowFinalNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Child dialogs use depth minus one, never below zero: depth 1 gives 0, and depth 0
            // also gives 0.
            int childDepth = Math.Max(0, depth - 1);
            // This alias of the parent is used only when initialising the element dialog for a
            // node that does not exist yet.
            object activityDiagram = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // The counts are computed only at depth 1 and passed to the element query, which
                // then runs at depth 0; otherwise null goes through.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // The base node dialog is built from the wrapped Instance at the full depth, not
                // the reduced child depth.
                resultViewData.BaseNodeDialog = ViewDataServiceFactory.QueryViewData<BaseNodeDialogData>(session, sourceEntity.Instance, entityType, depth, filter);

                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityFlowFinalElementDialogData>(session, sourceEntity.ActivityElement, childDepth, filter, grandChildCounts);
                }

                if (sourceEntity.ActivityDiagram != null)
                {
                    // OwnerEntityId is the diagram's id; it is left unset when the node has no
                    // diagram.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {
                // No source entity means a new node, so ownership is taken from the supplied
                // parent when one is given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // The nested dialogs are initialised rather than queried, since nothing is stored
                // yet to read from.
                resultViewData.BaseNodeDialog = ViewDataServiceFactory.InitViewData<BaseNodeDialogData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityFlowFinalElementDialogData>(session, activityDiagram, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityFlowFinalNode targetEntity, ActivityFlowFinalNodeDialogData sourceViewData)
        {
            if (sourceViewData.BaseNodeDialog != null)
            {
                // The base node data is written only when its dialog is present.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.BaseNodeDialog);
            }

            // ActivityElement
            if (sourceViewData.ActivityElement == null)
            {
                // A null element dialog unlinks the element from the node and does not delete the
                // element.
                targetEntity.ActivityElement = null;            
            }
            else if (sourceViewData.ActivityElement.IsTransient)
            {
                // A transient element is inserted first; its new id is then used to fetch the
                // entity that the node will point to.
                EntityId activityElementEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
                targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, activityElementEntityId);
            }
            else
            {
                // A persisted element is relinked only when the ids differ or no link exists yet,
                // and its dialog data is always written back afterwards.
                if (targetEntity.ActivityElement == null || sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
                {
                    targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
            }

            // The save comes after all changes to the node and its element link.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityFlowFinalNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityFlowFinalNode entity = null;

            // The checks are ordered and the first match wins: a diagram owns the node, and an
            // element becomes the Instance's parent.
            if (parentEntity is ActivityDiagram)
            {
                ActivityDiagram activityDiagram = (ActivityDiagram)parentEntity;
                entity = new ActivityFlowFinalNode(session);
                entity.ActivityDiagram = activityDiagram;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new ActivityFlowFinalNode(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null is returned when the parent matches no case.
            return entity;
        }    
    }
    #endregion
}
