/*
 * Maps activity regions and their revisions between persisted entities and ActivityRegionViewData.
 * Reading copies position, size and stereotype, converts the filtered lanes through
 * ViewDataServiceFactory and takes the owner id from the diagram; a missing entity yields only the
 * parent's id as owner. Writing copies the four coordinates back, saves the region, and then saves
 * its owned lane list against it. Creation attaches a new region to a diagram or other element
 * parent, unwrapping wrapped parents first.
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
	
	public class ActivityRegionViewDataService: EntityAndRevisionViewDataServiceBase<ActivityRegionViewData, ActivityRegion, ActivityRegionRevision>
	{
		/// <see cref="RiaServices.EntityViewDataServiceBase.CopyFromEntity"/>
		protected override void CopyFromEntity(RiaSession session, ActivityRegionViewData resultViewData,  object parentEntity, ActivityRegion sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			int childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null) {				
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only when depth is exactly 1 and handed to the
				// lane conversion; other depths pass null.
				if (depth == 1) {	//Transfert des counts pour OData
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}				
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.DX = sourceEntity.Instance.DX;
				resultViewData.DY = sourceEntity.Instance.DY;
				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Lanes are converted at the caller's depth, not a reduced one, after GetItems
				// applies the filter for the ActivityLanes reference.
				IEnumerable<ActivityLane> destActivityLanes = GetItems(session, sourceEntity.ActivityLanes, "ActivityLanes", filter);		//Filter on references
				resultViewData.ActivityLanes = ViewDataServiceFactory.QueryViewDataCollection<ActivityLaneViewData>(session, destActivityLanes, depth, filter, grandChildCounts);
				// Without a diagram the owner id keeps whatever value it already had.
				if (sourceEntity.ActivityDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
				}
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		
		/// <see cref="RiaServices.EntityViewDataServiceBase.CopyToEntity"/>
		protected override void CopyToEntity(RiaSession session, ActivityRegion targetEntity, ActivityRegionViewData sourceViewData) {
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.DX = sourceViewData.DX;
			targetEntity.Instance.DY = sourceViewData.DY;
			// Saving the region first places the owner in the session before SaveOwnedEntityList
			// processes its lanes against the view data's lanes.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList<ActivityLane, ActivityLaneViewData>(session, targetEntity, targetEntity.ActivityLanes, sourceViewData.ActivityLanes);
		}

		/// <see cref="RiaServices.EntityViewDataServiceBase.CreateEntity"/>
		protected override ActivityRegion CreateEntity(RiaSession session, object parentEntity, ActivityRegionViewData sourceViewData) {
			// New regions start with an empty name and the global activity-region stereotype.
			ActivityRegion entity = CreateEntity(session, parentEntity);
			
			entity.Name = String.Empty;
			//Initalisation du Stereo
			entity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.ACTIVITY_REGION);
			return entity;
		}
		
		/// <see cref="RiaServices.EntityViewDataServiceBase.CreateEntity"/>
		protected override ActivityRegion CreateEntity(RiaSession session, object parentEntity) {
			ActivityRegion entity = null;
			// First match wins: a diagram becomes the owning diagram, any other IElement the
			// instance parent, and a domain wrapper is unwrapped through GetInstance and retried;
			// any other parent leaves the result null.
			if (parentEntity is ActivityDiagram activityDiagram) {
				entity = new ActivityRegion(session);
				entity.ActivityDiagram = activityDiagram;
			} else if (parentEntity is IElement ientity) {	//Ils ne peuvent pas se trouver dans le diagramme directement
				entity = new ActivityRegion(session);
				entity.Instance.Parent = ientity;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				entity = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());															  //On passe par l'interface IDomainWrapper qui devrait OBLIGATOIREMENT recuperer les droits de l'utilisateur
			}
			return entity;
		}		
					
		/// <see cref="RiaServices.EntityAndRevisionViewDataServiceBase.CopyFromEntityRevision"/>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityRegionViewData resultViewData, object parentEntity, ActivityRegionRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
			// Revision counterpart of CopyFromEntity: same coordinates, stereotype and lanes, but
			// no owner id is set and nothing is done for a missing revision.
			int childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null) {				
				GrandChildCounts grandChildCounts = null;
				if (depth == 1) {	//Transfert des counts pour OData
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}				
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.DX = sourceEntity.Instance.DX;
				resultViewData.DY = sourceEntity.Instance.DY;
				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				IEnumerable<ActivityLaneRevision> destActivityLanes = GetItems(session, sourceEntity.ActivityLanes, "ActivityLanes", filter);		//Filter on references
				resultViewData.ActivityLanes = ViewDataServiceFactory.QueryViewDataCollection<ActivityLaneViewData>(session, destActivityLanes, depth, filter, grandChildCounts);
			}
		}
	}
}
