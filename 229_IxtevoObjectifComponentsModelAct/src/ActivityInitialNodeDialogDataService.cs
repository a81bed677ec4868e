/*
 * Maps an initial node entity to and from its dialog view data. CopyFromEntity queries the base
 * node and element dialogs from an existing node, or initialises them from the parent when there
 * is no node. CopyToEntity applies the base dialog, sets or replaces the element link, and saves.
 * CreateEntity attaches a new node to a diagram or element parent, and recurses through wrapper
 * parents.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityInitialNodeDialogDataService : EntityViewDataServiceBase<ActivityInitialNodeDialogData, ActivityInitialNode>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityInitialNodeDialogData resultViewData, object parentEntity, ActivityInitialNode sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The element is queried at one level less than the node, never below zero.
            var newDepth = Math.Max(0, depth - 1);
            var parentElement = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only when depth is 1, and are null otherwise.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.BaseNodeDialog = ViewDataServiceFactory.QueryViewData<BaseNodeDialogData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityInitialElementDialogData>(session, sourceEntity.ActivityElement, newDepth, filter, grandChildCounts);
                }
                // OwnerEntityId is set only when the node belongs to a diagram.
                if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {
                // For a new node, the parent is taken as the owner when one is given, and both
                // sub-dialogs start from the parent.
                if (null != parentEntity)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.BaseNodeDialog = ViewDataServiceFactory.InitViewData<BaseNodeDialogData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityInitialElementDialogData>(session, parentElement, newDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityInitialNode targetEntity, ActivityInitialNodeDialogData sourceViewData)
        {

            if (sourceViewData.BaseNodeDialog != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.BaseNodeDialog);
            }

            // A null element detaches the node's element.
            if (sourceViewData.ActivityElement == null)
            {
                targetEntity.ActivityElement = null;
            }
            else
            {
                // A transient element must be inserted before linking. The returned id is used to
                // load the stored entity.
                if (sourceViewData.ActivityElement.IsTransient)
                {
                    var id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
                    targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, id);
                }
                else
                {
                    // An already stored element is swapped in only if the node lacks one or holds
                    // a different id. Its data is updated either way.
                    if (targetEntity.ActivityElement == null
                        || sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
                    {
                        targetEntity.ActivityElement =
                            EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
                }
            }

            // Persisting happens after the links, so the saved node includes its element.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityInitialNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityInitialNode newEntity = null;
            // A diagram parent sets ActivityDiagram, an IElement parent sets Instance.Parent, and
            // a wrapper is unwrapped and retried. Any other type returns null.
            if (parentEntity is ActivityDiagram)
            {
                var activityDiagram = (ActivityDiagram)parentEntity;
                newEntity = new ActivityInitialNode(session);
                newEntity.ActivityDiagram = activityDiagram;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                newEntity = new ActivityInitialNode(session);
                newEntity.Instance.Parent = parent;
            }

            // Child class
            else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
