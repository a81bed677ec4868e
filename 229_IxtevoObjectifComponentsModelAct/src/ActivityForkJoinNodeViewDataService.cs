/*
 * Converts activity fork/join nodes between stored entities or revisions and the view data sent to
 * the client, and creates new nodes. Reading copies the node's geometry, orientation and
 * stereotype, then asks ViewDataServiceFactory for the nested semantic element at one less level
 * of depth. Writing copies the geometry back, inserts, re-links or updates the nested element, and
 * then saves the node. Creation places the new node under a diagram or a parent element,
 * unwrapping wrappers first, and gives it an empty name and the fork/join stereotype.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;

    public class ActivityForkJoinNodeViewDataService :
        EntityAndRevisionViewDataServiceBase<ActivityForkJoinNodeViewData, ActivityForkJoinNode, ActivityForkJoinNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityForkJoinNodeViewData resultViewData, object parentEntity, ActivityForkJoinNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
			// Depth drops by one for each nested level and stops at zero: depth 2 gives the nested
			// element depth 1, while depth 1 and depth 0 both give 0.
			int subDepth = Math.Max(0, depth - 1);
			var realParentEntity = parentEntity;

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				
				// Grandchild counts are fetched only when this node is the top requested level
				// (depth 1) and are passed on to the nested element query; at any other depth null
				// is passed.
				if (depth == 1)
				{
					EntityId modelId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, modelId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Orientation = sourceEntity.Orientation;
				// With no stereotype, StereoTypeId and StereoTypeName keep whatever the view data
				// already held.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.ActivityElement != null)
				{
					resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityForkJoinNodeSemanticViewData>(session, sourceEntity.ActivityElement, subDepth, filter, grandChildCounts);
				}
				// OwnerEntityId comes only from the diagram link, so on this path a node placed
				// under an element parent gets no owner id.
				if (sourceEntity.ActivityDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
				}
			}
			else
			{
				// A null source produces a template for a new node: the owner is the supplied
				// parent, and the nested element is initialised from that parent rather than
				// queried.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityForkJoinNodeSemanticViewData>(session, realParentEntity, subDepth, filter);
			}
		}

        protected override void CopyToEntity(RiaSession session, ActivityForkJoinNode targetEntity, ActivityForkJoinNodeViewData sourceViewData)
        {
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.Height = sourceViewData.Height;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Orientation = sourceViewData.Orientation;

			if (sourceViewData.ActivityElement == null)
			{
				targetEntity.ActivityElement = null;
			}
			else if (sourceViewData.ActivityElement.IsTransient)
			{				
				// The element is inserted first and then reloaded by its new id, so the node
				// refers to a persisted entity before the node itself is saved.
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
				targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, id);
			}
			else
			{
				// The element is re-queried only when none is attached or the client points at a
				// different one. For example, view data id 7 against an attached element with id 5
				// switches the link to 7, while matching ids keep the current reference.
				if (targetEntity.ActivityElement == null ||
				   sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
				{
					targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
				}
				
				// This runs even when the link is unchanged, so edits to the nested element's own
				// fields are also written.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
			}

			session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityForkJoinNode CreateEntity(RiaSession session, object parentEntity, ActivityForkJoinNodeViewData sourceViewData)
        {
            // Placement comes from the parent-based overload below; this overload only adds the
            // name and the fork/join stereotype.
            var entity = CreateEntity(session, parentEntity);

			entity.Name = string.Empty;
			entity.StereoType = session.GetGlobalStereoTypeByName(Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon.STEREOTYPE.ACTIVITY_FORK_JOIN_NODE);

			return entity;
        }

        protected override ActivityForkJoinNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityForkJoinNode entity = null;

			// The ActivityDiagram test runs first, so a diagram parent sets the diagram link
			// rather than Instance.Parent.
			if (parentEntity is ActivityDiagram)
			{
				var ownerDiagram = (ActivityDiagram)parentEntity;

				entity = new ActivityForkJoinNode(session);
				entity.ActivityDiagram = ownerDiagram;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new ActivityForkJoinNode(session);
				entity.Instance.Parent = parent;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped, and its underlying instance goes through the same tests
				// again; a parent that matches no branch leaves the result null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
        }

        /// <summary>
        /// Follows the same steps as CopyFromEntity for a stored revision, but it sets no owner id
        /// and has no null branch, so a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityForkJoinNodeViewData resultViewData, object parentEntity, ActivityForkJoinNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
			int subDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				
				if (depth == 1)
				{
					EntityId modelId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, modelId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Orientation = sourceEntity.Orientation;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.ActivityElement != null)
				{
					resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityForkJoinNodeSemanticViewData>(session, sourceEntity.ActivityElement, subDepth, filter, grandChildCounts);
				}
			}
		}
    }
}
