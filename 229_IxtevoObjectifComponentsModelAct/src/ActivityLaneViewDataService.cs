/*
 * Maps activity lanes and their revisions between persisted entities and ActivityLaneViewData in
 * both directions. Reading copies geometry and stereotype, then passes the filtered child lanes,
 * node references and partition to ViewDataServiceFactory for conversion; a missing entity yields
 * only an owner id and an initial partition. Writing copies geometry back, settles the partition,
 * saves the lane, and only then saves its owned child lists against it. Creation attaches the new
 * lane to whichever kind of parent it is given, unwrapping wrapped parents first.
 */
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
	
	public class ActivityLaneViewDataService: EntityAndRevisionViewDataServiceBase<ActivityLaneViewData, ActivityLane, ActivityLaneRevision>
	{
		/// <see cref="RiaServices.EntityViewDataServiceBase.CopyFromEntity"/>
		protected override void CopyFromEntity(RiaSession session, ActivityLaneViewData resultViewData,  object parentEntity, ActivityLane sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			// Depth is clamped at zero, so depth 3 gives 2 and depth 0 stays 0; only the partition
			// is read at this reduced depth, while child lanes and node references get the
			// caller's depth unchanged.
			int childDepth = Math.Max(0, depth - 1);
			// Kept for the empty-entity branch, where it becomes the parent passed to InitViewData
			// for the partition.
			object partitionParent = parentEntity;
			if (sourceEntity != null) {				
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are looked up only when depth is exactly 1; at any other depth
				// null goes to the factory calls below.
				if (depth == 1) {	//Transfert des counts pour OData
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}				
				resultViewData.Orientation = sourceEntity.Instance.Orientation;
				resultViewData.Start = sourceEntity.Instance.Start;
				resultViewData.Width = sourceEntity.Instance.Width;
				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Both collections go through GetItems with the filter and their reference names
				// before conversion, so the view data holds what GetItems returns rather than the
				// raw collections.
				IEnumerable<ActivityLane> destChildActivityLanes = GetItems(session, sourceEntity.ChildActivityLanes, "ChildActivityLanes", filter);		//Filter on references
				IEnumerable<ActivityLaneNodeReference> destActivityNodeReferences = GetItems(session, sourceEntity.ActivityNodeReferences, "ActivityNodeReferences", filter);		//Filter on references
				resultViewData.ChildActivityLanes = ViewDataServiceFactory.QueryViewDataCollection<ActivityLaneViewData>(session, destChildActivityLanes, depth, filter, grandChildCounts);
				resultViewData.ActivityNodeReferences = ViewDataServiceFactory.QueryViewDataCollection<ActivityLaneNodeReferenceViewData>(session, destActivityNodeReferences, depth, filter, grandChildCounts);
				if (sourceEntity.ActivityPartition != null) {
					resultViewData.ActivityPartition = ViewDataServiceFactory.QueryViewData<ActivityLaneSemanticViewData>(session, sourceEntity.ActivityPartition, childDepth, filter, grandChildCounts);
				}
				// A parent lane wins over a region when both are set; with neither, OwnerEntityId
				// keeps whatever value it already had.
				if (sourceEntity.ParentActivityLane != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityLane);
				} else if (sourceEntity.ActivityRegion != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityRegion);
				}
			} else {
				// With no source entity the lane does not exist yet: the owner id comes from the
				// caller's parent, and the partition gets initial view data from InitViewData at
				// the reduced depth.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.ActivityPartition = ViewDataServiceFactory.InitViewData<ActivityLaneSemanticViewData>(session, partitionParent, childDepth, filter);
			}
		}
		
		/// <see cref="RiaServices.EntityViewDataServiceBase.CopyToEntity"/>
		protected override void CopyToEntity(RiaSession session, ActivityLane targetEntity, ActivityLaneViewData sourceViewData) {
			targetEntity.Instance.Orientation = sourceViewData.Orientation;
			targetEntity.Instance.Start = sourceViewData.Start;
			targetEntity.Instance.Width = sourceViewData.Width;
			// Three partition cases: null clears the link; transient view data is inserted first
			// and the lane then points at the entity loaded by the returned id; existing view data
			// re-points the lane only when its id differs from the current partition's, then
			// pushes its changes through UpdateViewData.
			if (sourceViewData.ActivityPartition == null) {
				targetEntity.ActivityPartition = null;
			} else if (sourceViewData.ActivityPartition.IsTransient) {
				EntityId activityPartitionId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityPartition);
				targetEntity.ActivityPartition = EntityService.QueryEntity<ModelActivityPartition>(session, activityPartitionId);
			} else {
				if (targetEntity.ActivityPartition == null || sourceViewData.ActivityPartition.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityPartition)) {
					targetEntity.ActivityPartition = EntityService.QueryEntity<ModelActivityPartition>(session, sourceViewData.ActivityPartition.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityPartition);
			}
			// The lane is saved before its owned lists, so each SaveOwnedEntityList call receives
			// an owner already handed to the session.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList<ActivityLane, ActivityLaneViewData>(session, targetEntity, targetEntity.ChildActivityLanes, sourceViewData.ChildActivityLanes);
			ViewDataServiceFactory.SaveOwnedEntityList<ActivityLaneNodeReference, ActivityLaneNodeReferenceViewData>(session, targetEntity, targetEntity.ActivityNodeReferences, sourceViewData.ActivityNodeReferences);
		}

		/// <see cref="RiaServices.EntityViewDataServiceBase.CreateEntity"/>
		protected override ActivityLane CreateEntity(RiaSession session, object parentEntity, ActivityLaneViewData sourceViewData) {
			// New lanes start with an empty name and the global activity-lane stereotype.
			ActivityLane entity = CreateEntity(session, parentEntity);
			
			entity.Name = String.Empty;
			//Initalisation du Stereo
			entity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.ACTIVITY_LANE);
			return entity;
		}
		
		/// <see cref="RiaServices.EntityViewDataServiceBase.CreateEntity"/>
		protected override ActivityLane CreateEntity(RiaSession session, object parentEntity) {
			// Parent tests run in order and the first match wins: a lane becomes the parent lane,
			// a region the owning region, any other IElement the instance parent. A domain wrapper
			// is unwrapped through GetInstance and the call repeats on that instance; a parent
			// matching none of these leaves the result null.
			ActivityLane entity = null;
			if (parentEntity is ActivityLane parentActivityLane) {
				entity = new ActivityLane(session);
				entity.ParentActivityLane = parentActivityLane;
			} else if (parentEntity is ActivityRegion activityRegion) {
				entity = new ActivityLane(session);
				entity.ActivityRegion = activityRegion;
			} else if (parentEntity is IElement ientity) {	//Ils ne peuvent pas se trouver dans le diagramme directement
				entity = new ActivityLane(session);
				entity.Instance.Parent = ientity;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				entity = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());															  //On passe par l'interface IDomainWrapper qui devrait OBLIGATOIREMENT recuperer les droits de l'utilisateur
			}
			return entity;
		}		
					
		/// <see cref="RiaServices.EntityAndRevisionViewDataServiceBase.CopyFromEntityRevision"/>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityLaneViewData resultViewData, object parentEntity, ActivityLaneRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
			// Revision counterpart of CopyFromEntity with the same fields, collections and depth
			// rules, but no owner id is set and a missing revision leaves the view data unchanged.
			int childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null) {				
				GrandChildCounts grandChildCounts = null;
				if (depth == 1) {	//Transfert des counts pour OData
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}				
				resultViewData.Orientation = sourceEntity.Instance.Orientation;
				resultViewData.Start = sourceEntity.Instance.Start;
				resultViewData.Width = sourceEntity.Instance.Width;
				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				IEnumerable<ActivityLaneRevision> destChildActivityLanes = GetItems(session, sourceEntity.ChildActivityLanes, "ChildActivityLanes", filter);		//Filter on references
				IEnumerable<ActivityLaneNodeReferenceRevision> destActivityNodeReferences = GetItems(session, sourceEntity.ActivityNodeReferences, "ActivityNodeReferences", filter);		//Filter on references
				resultViewData.ChildActivityLanes = ViewDataServiceFactory.QueryViewDataCollection<ActivityLaneViewData>(session, destChildActivityLanes, depth, filter, grandChildCounts);
				resultViewData.ActivityNodeReferences = ViewDataServiceFactory.QueryViewDataCollection<ActivityLaneNodeReferenceViewData>(session, destActivityNodeReferences, depth, filter, grandChildCounts);
				if (sourceEntity.ActivityPartition != null) {
					resultViewData.ActivityPartition = ViewDataServiceFactory.QueryViewData<ActivityLaneSemanticViewData>(session, sourceEntity.ActivityPartition, childDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
