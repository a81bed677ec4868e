/*
 * Maps the unique part of a class generalisation edge to and from view data. That part holds the
 * edge's waypoints, label placement and target class node, and nests a view of the generalisation
 * link. Reads fetch the nested link one depth level lower. At depth 1 they also fetch grandchild
 * counts and pass them down. Writes push the edge layout and node back and then insert, relink or
 * update the nested generalisation before saving. Creation attaches the new part to a shared part,
 * an element or an unwrapped wrapper and gives it the global "ClassGeneralisationLink" stereotype.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
	using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	
	#endregion
	
	public class ClassGeneralisationUniquePartViewDataService : EntityAndRevisionViewDataServiceBase<ClassGeneralisationUniquePartViewData, ClassGeneralisationUniquePart, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassGeneralisationUniquePartRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ClassGeneralisationUniquePartViewData resultViewData, object parentEntity, ClassGeneralisationUniquePart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The nested link is read one level shallower, clamped at zero: depth 3 gives 2, and
			// depth 1 or 0 gives 0.
			int resultDepth = Math.Max(0, depth - 1);
			object convertedParentEntity = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are looked up only at depth 1, where the nested link is read
				// at depth 0. At any other depth, null is passed on.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}

				// Layout and label values live on the wrapped Instance, not on the part itself.
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
				resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
				resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
				resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				}
				if (sourceEntity.UniqueClassNode != null)
				{
					resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniqueClassNode);
				}
				if (sourceEntity.Generalisation != null)
				{
					resultViewData.Generalisation = ViewDataServiceFactory.QueryViewData<ClassGeneralisationLinkSemanticViewData>(session, sourceEntity.Generalisation, resultDepth, filter, grandChildCounts);
				}
				// The owner is the preceding generalisation shared part, if one is set.
				if (sourceEntity.PreviousClassGenSharedPart != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousClassGenSharedPart);
				}
			}
			else
			{
				// For a blank view data, the owner comes from the parent, and an initialised,
				// empty generalisation link view is built from the same parent at the reduced
				// depth.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Generalisation = ViewDataServiceFactory.InitViewData<ClassGeneralisationLinkSemanticViewData>(session, convertedParentEntity, resultDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ClassGeneralisationUniquePart targetEntity, ClassGeneralisationUniquePartViewData sourceViewData)
		{
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.IsLabelVisible = sourceViewData.IsUniqueLabelVisible;
			targetEntity.Instance.LabelX = sourceViewData.UniqueLabelX;
			targetEntity.Instance.LabelY = sourceViewData.UniqueLabelY;
			targetEntity.Instance.LabelAnchor = sourceViewData.UniqueLabelAnchor;
			targetEntity.UniqueClassNode = EntityService.QueryEntity<ClassNode>(session, sourceViewData.UniqueNodeId);
			// A null nested generalisation clears the link on the entity.
			if (sourceViewData.Generalisation == null)
			{
				targetEntity.Generalisation = null;
			}
			else
			{
				// A transient nested view has no entity yet, so it is inserted first and the
				// entity is linked to whatever the insert's returned id resolves to.
				if (sourceViewData.Generalisation.IsTransient)
				{
					EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Generalisation);
					targetEntity.Generalisation = EntityService.QueryEntity<IGeneralisation>(session, entityId);
				}
				else
				{
					// For an existing generalisation, the entity is relinked only when it has none
					// or its current id differs from the view's. The nested view's changes are
					// then written either way.
					if ((targetEntity.Generalisation == null) || (sourceViewData.Generalisation.EntityId != EntityService.GetEntityId(session, targetEntity.Generalisation)))
					{
						targetEntity.Generalisation = EntityService.QueryEntity<IGeneralisation>(session, sourceViewData.Generalisation.EntityId);
					}
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Generalisation);
				}
			}
			// The part is saved after the nested generalisation is inserted or updated.
			session.SaveOrUpdate(targetEntity);
		}

		protected override ClassGeneralisationUniquePart CreateEntity(RiaSession session, object parentEntity, ClassGeneralisationUniquePartViewData sourceViewData)
		{
			ClassGeneralisationUniquePart entity;
			entity = this.CreateEntity(session, parentEntity);
			// New parts start with an empty name and the stereotype looked up globally by name,
			// not per project.
			entity.Instance.Name = string.Empty;
			entity.Instance.StereoType = session.GetGlobalStereoTypeByName("ClassGeneralisationLink");
			return entity;
		}

		protected override ClassGeneralisationUniquePart CreateEntity(RiaSession session, object parentEntity)
		{
			ClassGeneralisationUniquePart entity = null;
			// The branches are tried in order and the first match wins. A generalisation shared
			// part is stored as PreviousClassGenSharedPart on the part. Any other shared edge part
			// is stored as PreviousSharedPart on the wrapped instance.
			if (parentEntity is ClassGeneralisationSharedPart)
			{
				var sharedPart = (ClassGeneralisationSharedPart) parentEntity;
				entity = new ClassGeneralisationUniquePart(session);
				entity.PreviousClassGenSharedPart = sharedPart;
			}
			else if (parentEntity is IAbstractSharedEdgePart)
			{
				IAbstractSharedEdgePart sharedPart = (IAbstractSharedEdgePart)parentEntity;
				entity = new ClassGeneralisationUniquePart(session);
				entity.Instance.PreviousSharedPart = sharedPart;
			}
			else if (parentEntity is IElement)
			{
				IElement parentNode = (IElement)parentEntity;
				entity = new ClassGeneralisationUniquePart(session);
				entity.Instance.Parent = parentNode;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}						
			return entity;
		}

		protected override void CopyFromEntityRevision(RiaSession session, ClassGeneralisationUniquePartViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassGeneralisationUniquePartRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Follows the same depth and grandchild-count rules as CopyFromEntity. Unlike
			// CopyFromEntity, it reads no owner, and a missing revision leaves the view data
			// untouched.
			int resultDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}

				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
				resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
				resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
				resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				}
				if (sourceEntity.UniqueClassNode != null)
				{
					resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniqueClassNode);
				}
				if (sourceEntity.Generalisation != null)
				{
					resultViewData.Generalisation = ViewDataServiceFactory.QueryViewData<ClassGeneralisationLinkSemanticViewData>(session, sourceEntity.Generalisation, resultDepth, filter, grandChildCounts);
				}
				
			}
		}
	}
}
