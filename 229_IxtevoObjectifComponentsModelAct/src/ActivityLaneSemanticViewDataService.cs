/*
 * Converts activity partitions (lanes), live or as revisions, into lane view data and writes edits
 * back. Reading copies the name, flags, stereotype and owner, and loads the partition elements as
 * a nested collection after passing them through the filter. Writing updates the scalar fields,
 * saves the partition, then synchronises its owned element list. The CreateEntity overloads attach
 * a new partition to its parent and assign the partition stereotype.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using System;
	using System.Collections.Generic;
	
	/// <summary>
	///  Service class for transfer of ActivityLaneSemanticViewData and ModelActivityPartition/ModelActivityPartitionRevision entities.	
	/// </summary>
	public class ActivityLaneSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ActivityLaneSemanticViewData, ModelActivityPartition, ModelActivityPartitionRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ActivityLaneSemanticViewData resultViewData, Object parentEntity, ModelActivityPartition sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			var partitionElementDepth = Math.Max(0, depth - 1);
		
 		
			
			if (sourceEntity != null)
			{
				var sourceEntityGrandchildKindCounts = default(GrandChildCounts);
				// Grandchild counts are computed only when depth is exactly 1. At every other
				// depth the default value is passed to the element collection query.
				if (depth == 1)
				{	var ownerId = EntityService.GetEntityId(session, sourceEntity);
					sourceEntityGrandchildKindCounts = GetGrandChildCounts(session, ownerId);
				}
		

				resultViewData.Name = sourceEntity.Name;

				resultViewData.IsDimension = sourceEntity.IsDimension;


				resultViewData.IsExternal = sourceEntity.IsExternal;


				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
		
			
				// Partition elements are first reduced by GetItems under the property name
				// "PartitionElement". They are then turned into view data at the same depth as
				// this lane, not one lower.
				var partitionElementItems = GetItems(session, sourceEntity.PartitionElement, "PartitionElement", filter);	
				resultViewData.PartitionElement = ViewDataServiceFactory.QueryViewDataCollection<ActivityPartitionElementViewData>(session, partitionElementItems, depth, filter, sourceEntityGrandchildKindCounts); 

	

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
	
			}
			else if (parentEntity != null)
			{
				// With no entity, only the owner id is set from the parent; no element collection
				// is created.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ModelActivityPartition targetEntity, ActivityLaneSemanticViewData sourceViewData)
		{
			// Query-only view data returns early, so nothing is copied or saved.
			if (sourceViewData.IsQueryOnly) return;
		
	

		
			// A null name is stored as an empty string, and the view data itself is also changed
			// to hold that empty string.
			if (sourceViewData.Name == null)
				sourceViewData.Name = "";
			targetEntity.Name = sourceViewData.Name;
			targetEntity.IsDimension = sourceViewData.IsDimension;
			targetEntity.IsExternal = sourceViewData.IsExternal;
		

		
		

			session.SaveOrUpdate(targetEntity);

			
			// The element list is synchronised after the partition is saved, with the partition
			// passed as owner so that elements are matched against its current PartitionElement
			// list.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PartitionElement, sourceViewData.PartitionElement);




		}

		protected override ModelActivityPartition CreateEntity(RiaSession session, Object parentEntity, ActivityLaneSemanticViewData sourceViewData)
		{
			var partition = this.CreateEntity(session, parentEntity);
			partition.StereoType = session.GetGlobalStereoTypeByName(Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon.STEREOTYPE.MODEL_ACTIVITY_PARTITION);
			return partition;

		}

		/// <summary>
		/// Parent types are tested in order and the first match wins. A partition becomes
		/// ParentPartition, and a ModelActivity becomes the activity. Any other IElement receives
		/// the partition through AddItemToOwnedElements. A wrapper is unwrapped and the method
		/// recurses on its instance, and any other parent type leaves the result null.
		/// </summary>
		protected override ModelActivityPartition CreateEntity(RiaSession session, Object parentEntity)
		{
			var resultEntity = default(ModelActivityPartition);
			if (parentEntity is ModelActivityPartition)
			{
				var parentPartition = (ModelActivityPartition)parentEntity;
				resultEntity = new ModelActivityPartition();
				resultEntity.ParentPartition = parentPartition;
			}

			else if (parentEntity is ModelActivity)
			{
				var modelActivity = (ModelActivity)parentEntity;
				resultEntity = new ModelActivityPartition();
				resultEntity.ModelActivity = modelActivity;
			}

			else if (parentEntity is IElement)
			{
				var owner = (IElement)parentEntity;
				resultEntity = new ModelActivityPartition();
				owner.AddItemToOwnedElements(resultEntity);
			}

			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				resultEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return resultEntity;

		}

		/// <summary>
		/// Mirrors CopyFromEntity for revisions, but a null revision sets nothing, not even the
		/// owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActivityLaneSemanticViewData resultViewData, Object parentEntity, ModelActivityPartitionRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
		{
			var partitionElementDepth = Math.Max(0, depth - 1);
		
 		
			
			if (sourceEntity != null)
			{
				var sourceEntityGrandchildKindCounts = default(GrandChildCounts);
				if (depth == 1)
				{	var ownerId = EntityService.GetEntityId(session, sourceEntity);
					sourceEntityGrandchildKindCounts = GetGrandChildCounts(session, ownerId);
				}
		

				resultViewData.Name = sourceEntity.Name;

				resultViewData.IsDimension = sourceEntity.IsDimension;


				resultViewData.IsExternal = sourceEntity.IsExternal;


				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
		
			
				var partitionElementItems = GetItems(session, sourceEntity.PartitionElement, "PartitionElement", filter);	
				resultViewData.PartitionElement = ViewDataServiceFactory.QueryViewDataCollection<ActivityPartitionElementViewData>(session, partitionElementItems, depth, filter, sourceEntityGrandchildKindCounts); 

	

	
			}
		}
	}
}

#pragma warning restore 1591
