/*
 * Maps a fork/join node entity to and from its dialog view data. CopyFromEntity fills the dialog
 * from an existing node, or initialises it from the parent for a new one. AfterCopyFromEntity then
 * trims the element's offered stereotypes to the fork/join branch. CopyToEntity sets the owner
 * diagram, writes the sub-dialogs back and saves. The CreateEntity overload that takes view data
 * builds the node through the parent-only overload, then sets an empty name and the global
 * fork/join stereotype.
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
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityForkJoinNodeDialogDataService : EntityViewDataServiceBase<ActivityForkJoinNodeDialogData, ActivityForkJoinNode>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityForkJoinNodeDialogData resultViewData, object parentEntity, ActivityForkJoinNode sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The element dialog is loaded one level shallower, but never below zero: 2 becomes 1,
            // and 0 stays 0.
            var newDepth = Math.Max(0, depth - 1);
            var parentElement = parentEntity;
            // When the parent is a diagram, the new element dialog is initialised from the
            // diagram's Activity rather than from the diagram itself.
            if (parentEntity is ActivityDiagram)
            {
                parentElement = ((ActivityDiagram)parentEntity).Activity;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are gathered only at depth 1; otherwise null is passed on.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.BaseNodeDialog = ViewDataServiceFactory.QueryViewData<BaseNodeDialogData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityForkJoinElementDialogData>(session, sourceEntity.ActivityElement, newDepth, filter, grandChildCounts);
                }
                if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {
                // A new node takes its owner id from the parent, if there is one.
                if (null != parentEntity)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.BaseNodeDialog = ViewDataServiceFactory.InitViewData<BaseNodeDialogData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityForkJoinElementDialogData>(session, parentElement, newDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityForkJoinNode targetEntity, ActivityForkJoinNodeDialogData sourceViewData)
        {
            // Owner wird in dieser Methode gesetzt, da hier bei Session.Insert der Owner zur Verfügung steht
            // (exklusive ist im Insert auch der Owner notwendig)

            var ownerDiagram = EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as ActivityDiagram;
            // The cast yields null unless the id resolves to an ActivityDiagram, and in that case
            // the owner is left unchanged.
            if (ownerDiagram != null)
            {
                targetEntity.Instance.Owner = ownerDiagram.Instance;
            }

            if (sourceViewData.BaseNodeDialog != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.BaseNodeDialog);
            }

            // A null element clears the link. A transient one is inserted and re-read by id. A
            // persisted one is relinked only if the ids differ, and it is always updated.
            if (sourceViewData.ActivityElement == null)
            {
                targetEntity.ActivityElement = null;
            }
            else
            {
                if (sourceViewData.ActivityElement.IsTransient)
                {
                    var id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
                    targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, id);
                }
                else
                {
                    if (targetEntity.ActivityElement == null
                        || sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
                    {
                        targetEntity.ActivityElement =
                            EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
                }
            }

            // Saved after all links are set.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new entity with all non-optional attributes or parent assigments set.
        /// </summary>
        /// <param name="session">Current session to use for entity creation. NotNull.</param>
        /// <param name="sourceViewData">Current viewData to the entity. NotNull.</param>
        /// <returns>newly created Entity</returns>
        protected override ActivityForkJoinNode CreateEntity(RiaSession session, object parentEntity, ActivityForkJoinNodeDialogData sourceViewData)
        {
            // The node is built and attached by the parent-only overload, so a parent it does not
            // recognise would leave newEntity null here.
            var newEntity = CreateEntity(session, parentEntity);
            newEntity.Name = string.Empty;
            newEntity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.ACTIVITY_FORK_JOIN_NODE);

            return newEntity;
        }

        protected override ActivityForkJoinNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityForkJoinNode newEntity = null;
            // Checks run in order: diagram, IElement, then wrapper, which is unwrapped and passed
            // back through this same method.
            if (parentEntity is ActivityDiagram)
            {
                var activityDiagram = (ActivityDiagram)parentEntity;
                newEntity = new ActivityForkJoinNode(session);
                newEntity.ActivityDiagram = activityDiagram;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                newEntity = new ActivityForkJoinNode(session);
                newEntity.Instance.Parent = parent;
            }

            // Child class
            else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }

        protected override void AfterCopyFromEntity(RiaSession session, ActivityForkJoinNodeDialogData sourceViewData, object parentEntity, ActivityForkJoinNode sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Any missing link in the chain gives null, so there is no filter stereotype and the
            // list stays untouched.
            var stereoTypes = sourceViewData.ActivityElement?.Element?.AvailableStereoTypes?.Items;
            // The stereotype named ModelActivityForkJoin supplies the hierarchical id prefix used
            // for filtering.
            var filterStereoType = stereoTypes?.FirstOrDefault((st) => st.Name == "ModelActivityForkJoin");
            if (filterStereoType == null)
            {
                return;
            }
            // The loop runs over a ToList copy, so removing from stereoTypes does not change the
            // sequence being enumerated.
            foreach (var item in stereoTypes.ToList())
            {
                // Only stereotypes whose hierarchical id begins with the filter's id are kept.
                // With a prefix of 1.4, the ids 1.4 and 1.4.2 stay, and 1.5 is removed.
                if (!item.HierarchicalSuperStereoTypeId.StartsWith(filterStereoType.HierarchicalSuperStereoTypeId))
                {
                    stereoTypes.Remove(item);
                }
            }
        }
    }
}
