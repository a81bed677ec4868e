/*
 * Maps an ActivityActionNode entity to and from its dialog view data. The base node part and the
 * activity element part are handled by other view data services through ViewDataServiceFactory.
 * Reading fills BaseNodeDialog from the node's Instance and ActivityElement from the linked
 * element. With no source entity, both parts are initialized from the parent so a new node can be
 * edited. Writing updates the instance, then clears, inserts or re-links and updates the activity
 * element, and saves the node. After reading, the element's available stereotypes are narrowed to
 * the "ModelActivityAction" hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityActionNodeDialogDataService
        : EntityViewDataServiceBase<ActivityActionNodeDialogData, ActivityActionNode>
    {        
        #region Protected
        protected override void CopyFromEntity(RiaSession session, ActivityActionNodeDialogData resultViewData, Object parentEntity, ActivityActionNode sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Children are read one level shallower, clamped so the depth never goes negative:
            // depth 3 gives 2, while depth 0 and depth 1 both give 0.
            Int32 childDepth = Math.Max(0, depth - 1);
            // For a diagram parent, the activity element is initialized against the diagram's
            // Activity rather than the diagram itself; this value is used only in the no-entity
            // branch below.
            Object activityParentEntity = parentEntity;
            if (parentEntity is ActivityDiagram){
                activityParentEntity = ((ActivityDiagram)parentEntity).Activity;
            }
            if (sourceEntity != null)
            {
                GrandChildCounts sourceEntityGrandChildCounts = null;
                // Grandchild counts are computed only at depth 1 and handed to the element query;
                // at any other depth null is passed on.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    sourceEntityGrandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                // The base dialog gets the caller's full depth and entity type, while the element
                // below gets childDepth.
                resultViewData.BaseNodeDialog = ViewDataServiceFactory.QueryViewData<BaseNodeDialogData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityActionElementDialogData>(session, sourceEntity.ActivityElement, childDepth, filter, sourceEntityGrandChildCounts);
                }

                if (sourceEntity.ActivityDiagram != null)
                {
                    // OwnerEntityId is set only when the node belongs to a diagram; otherwise it
                    // keeps whatever value the view data already had.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {

                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // The base dialog is initialized from the raw parent, but the element is
                // initialized from activityParentEntity, which is the diagram's Activity when the
                // parent is a diagram.
                resultViewData.BaseNodeDialog = ViewDataServiceFactory.InitViewData<BaseNodeDialogData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityActionElementDialogData>(session, activityParentEntity, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityActionNode targetEntity, ActivityActionNodeDialogData sourceViewData)
        {
            if (sourceViewData.BaseNodeDialog != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.BaseNodeDialog);
            }

            //check the viewtype of the activityelement, in case it is empty, the user changed it. if not only update values
            if (sourceViewData.ActivityElement == null)
            {
                // A null element in the view data clears the node's reference to its element.
                targetEntity.ActivityElement = null;
            }
            else if (sourceViewData.ActivityElement.IsTransient)
            {
                // A transient element is inserted first, and the id it gets is used to load the
                // new entity and link it to the node.
                EntityId _activityElementId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);

                targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, _activityElementId);
            }
            else
            {
                // The node is re-linked only when it has no element or the ids differ; in both
                // cases the element's own values are then updated.
                if (targetEntity.ActivityElement == null
                    || sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
                {
                    targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
            }
            // Saving runs after all three element branches, so instance and element changes are
            // persisted together with the node.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityActionNode CreateEntity(RiaSession session, Object parentEntity, ActivityActionNodeDialogData sourceViewData)
        {
            // Uses the two-argument overload to attach the node to its parent, then gives it an
            // empty name and the global stereotype found by the node's type.
            ActivityActionNode sourceEntity = CreateEntity(session, parentEntity);
            sourceEntity.Name = String.Empty;
            sourceEntity.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(ActivityActionNode));
            return sourceEntity;
        }

        protected override ActivityActionNode CreateEntity(RiaSession session, Object parentEntity)
        {
            // Returns null when the parent is neither a diagram, an element nor a domain entity
            // wrapper.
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
                // Under a plain element, the parent is set on the node's Instance instead of on an
                // ActivityDiagram property.
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses, so a wrapped diagram or element
                // ends up in one of the branches above.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        protected override void AfterCopyFromEntity(RiaSession session, ActivityActionNodeDialogData resultViewData, object parentEntity, ActivityActionNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Remove all StereoTypes that are not children of the "ModelActivityAction"
            List<ElementStereoTypeViewData> stereoTypes = resultViewData.ActivityElement?.Element?.AvailableStereoTypes?.Items;
            // If any link in the chain is null, or no stereotype is named "ModelActivityAction",
            // the method returns and the list stays unchanged.
            ElementStereoTypeViewData modelActivityAction = stereoTypes?.FirstOrDefault(st => st.Name == "ModelActivityAction");
            if (modelActivityAction == null)
            {
                return;
            }
            // The loop walks a copy of the list, so removing items from stereoTypes does not break
            // the enumeration.
            foreach (ElementStereoTypeViewData stereoType in stereoTypes.ToList())
            {
                // Keeps only stereotypes whose hierarchical id begins with the action's id, which
                // keeps the action stereotype itself plus everything beneath it.
                if (!stereoType.HierarchicalSuperStereoTypeId.StartsWith(modelActivityAction.HierarchicalSuperStereoTypeId))
                {
                    stereoTypes.Remove(stereoType);
                }
            }
        }

        #endregion
    }
}
