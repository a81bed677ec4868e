/*
 * Converts activity object nodes between stored entities or revisions and client view data, and
 * builds new nodes. It follows the same steps as the fork/join service, except that no orientation
 * is read or written. Reads fill in geometry and stereotype and fetch the nested semantic element
 * one level shallower. Writes push the geometry back, resolve the nested element, and save the
 * node last. New nodes are attached to a diagram or a parent element, with wrappers unwrapped
 * first.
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

    public class ActivityObjectNodeViewDataService :
        EntityAndRevisionViewDataServiceBase<ActivityObjectNodeViewData, ActivityObjectNode, ActivityObjectNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityObjectNodeViewData resultViewData, object parentEntity, ActivityObjectNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
			// Clamped at zero: a request at depth 3 fetches the nested element at depth 2, and a
			// request at depth 0 still fetches it at depth 0.
			int subDepth = Math.Max(0, depth - 1);
			var realParentEntity = parentEntity;

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				
				// Only a top-level read (depth 1) looks up grandchild counts for this node's id;
				// deeper reads pass null to the nested query.
				if (depth == 1)
				{
					EntityId modelId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, modelId);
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
				// A node with no linked element leaves ActivityElement as the view data already
				// held it.
				if (sourceEntity.ActivityElement != null)
				{
					resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityObjectNodeSemanticViewData>(session, sourceEntity.ActivityElement, subDepth, filter, grandChildCounts);
				}
				// The owner id is taken from the diagram link only; a node nested under an element
				// has none set here.
				if (sourceEntity.ActivityDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
				}
			}
			else
			{
				// When no entity exists yet, the view data becomes a blank for creation, owned by
				// the given parent and with a freshly initialised nested element.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityObjectNodeSemanticViewData>(session, realParentEntity, subDepth, filter);
			}
		}

        protected override void CopyToEntity(RiaSession session, ActivityObjectNode targetEntity, ActivityObjectNodeViewData sourceViewData)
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
				// A transient element is stored through the factory, and the returned id is used
				// to load the entity that the node then references.
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
				targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, id);
			}
			else
			{
				// The link is replaced only when it is missing or its id differs from the one sent
				// by the client; otherwise the attached element stays and only its contents are
				// updated below.
				if (targetEntity.ActivityElement == null ||
				   sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
				{
					targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
				}
				
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
			}

			// Saving happens after the nested element has been inserted or updated.
			session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityObjectNode CreateEntity(RiaSession session, object parentEntity, ActivityObjectNodeViewData sourceViewData)
        {
            // The parent-based overload decides where the node lives; this overload then clears
            // the name and applies the object node stereotype.
            var entity = CreateEntity(session, parentEntity);

			entity.Name = string.Empty;
			entity.StereoType = session.GetGlobalStereoTypeByName(Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon.STEREOTYPE.ACTIVITY_OBJECT_NODE);

			return entity;
        }

        protected override ActivityObjectNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityObjectNode entity = null;

			// A diagram parent is tested before the IElement case, so it fills ActivityDiagram
			// rather than Instance.Parent.
			if (parentEntity is ActivityDiagram)
			{
				var ownerDiagram = (ActivityDiagram)parentEntity;

				entity = new ActivityObjectNode(session);
				entity.ActivityDiagram = ownerDiagram;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new ActivityObjectNode(session);
				entity.Instance.Parent = parent;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recurses with the wrapped instance, so nested wrappers are peeled one layer per
				// call until a diagram or element is found, or until nothing matches and null is
				// returned.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
        }

        /// <summary>
        /// Revision reads copy the same geometry and stereotype fields as entity reads, but they
        /// leave the owner id unset and do nothing for a null revision.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityObjectNodeViewData resultViewData, object parentEntity, ActivityObjectNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
					resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityObjectNodeSemanticViewData>(session, sourceEntity.ActivityElement, subDepth, filter, grandChildCounts);
				}
			}
		}
    }
}
