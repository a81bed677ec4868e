/*
 * Maps a depends relationship link, which places a depends relationship on a class diagram, to
 * dialog data embedding the relationship's own dialog data one level shallower. CopyFromEntity
 * queries or initializes that nested data and sets the owner id from the diagram or parent.
 * CopyToEntity checks the version and then clears, inserts or re-points and updates the nested
 * relationship before saving the link. CreateEntity builds a link under a diagram or element
 * parent.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	public class DependsRelationshipLinkDialogDataService : EntityViewDataServiceBase<DependsRelationshipLinkDialogData, ClassDependsRelationshipLink>
	{
		protected override void CopyFromEntity(RiaSession session, DependsRelationshipLinkDialogData resultViewData, object parentEntity, ClassDependsRelationshipLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested data is loaded one level shallower, clamped at zero: depth 1 gives 0, depth 3
			// gives 2, and depth 0 gives 0 rather than -1.
			int maxChildDepth = Math.Max(0, depth - 1);
			object owner = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are computed only at depth 1 and passed to the nested
				// relationship query; at other depths null is passed.
				if (depth == 1)
				{
					EntityId entity = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entity);
				}
				if (sourceEntity.DependsRelationship != null)
				{
					resultViewData.DependsRelationship = ViewDataServiceFactory.QueryViewData<DependsRelationshipDialogData>(session, sourceEntity.DependsRelationship, maxChildDepth, filter, grandChildCounts);
				}
				if (sourceEntity.ClassDiagram != null)
				{
					// The link's owner is its class diagram; without a diagram, OwnerEntityId
					// stays unset.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.DependsRelationship = ViewDataServiceFactory.InitViewData<DependsRelationshipDialogData>(session, owner, maxChildDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ClassDependsRelationshipLink targetEntity, DependsRelationshipLinkDialogData sourceViewData)
		{
			// A version differing from the loaded one raises MultiUserException before anything
			// changes.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			if (sourceViewData.DependsRelationship == null)
			{
				targetEntity.DependsRelationship = null;
			}
			else if (sourceViewData.DependsRelationship.IsTransient)
			{
				// A transient relationship is inserted through its own service first, then loaded
				// by the returned id, so the link references the stored entity.
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.DependsRelationship);
				targetEntity.DependsRelationship = EntityService.QueryEntity<IDependsRelationship>(session, entityId);
			}
			else
			{
				// For an existing relationship, the reference is swapped only when the link has
				// none or the ids differ, as when another relationship was picked. Either way, the
				// relationship's own fields are then updated from the nested view data.
				if (targetEntity.DependsRelationship == null || sourceViewData.DependsRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.DependsRelationship))
				{
					targetEntity.DependsRelationship = EntityService.QueryEntity<IDependsRelationship>(session, sourceViewData.DependsRelationship.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.DependsRelationship);
			}
			session.SaveOrUpdate(targetEntity);
		}

		protected override ClassDependsRelationshipLink CreateEntity(RiaSession session, object parentEntity)
		{
			ClassDependsRelationshipLink result = null;
			// Diagram parents are tested before element parents, so a diagram takes this branch
			// even if it also implements IElement. An element parent instead becomes the parent of
			// the link's wrapped relationship instance.
			if (parentEntity is ClassDiagram)
			{
				ClassDiagram classDiagram = (ClassDiagram)parentEntity;
				result = new ClassDependsRelationshipLink(session);
				result.ClassDiagram = classDiagram;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				result = new ClassDependsRelationshipLink(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
