/*
 * Builds ValueStreamsViewData for a portfolio Project: its name, its owner id, the detail view
 * item names and the contained value streams. The value streams are converted through the view
 * data factory using the same depth and filter. Writing back saves the name and then hands the
 * contained list to SaveOwnedEntityList, which matches it against the project's value streams.
 * Creation places a new Project under an Organization or an owning element.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	
	public class ValueStreamsViewDataService :
		EntityViewDataServiceBase<ValueStreamsViewData, Project>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			ValueStreamsViewData resultViewData,
			object parentEntity,
			Project sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (null != sourceEntity)
			{
				// Projects whose stereotype is neither Portfolio nor derived from it are rejected
				// before any field is copied.
				if (!sourceEntity.StereoType.IsStereotypeOrSubStereotypeOf("Portfolio"))
				{
					throw new Exception("_MESSAGE_|Exception_ValueStreamsOnlyInPortfolio");
				}
			}
			// This list is filled even when there is no source entity, so view data built from a
			// parent alone still lists the detail view items.
			resultViewData.AvailableDetailViewItemNames = ValueStreamsViewDetailItemFactory.AvailableDetailViewItemFullNames.ToList();
			if (null != sourceEntity)
			{
				// Grandchild counts are fetched only at depth 1; at any other depth they are
				// passed to the collection query as null.
				GrandChildCounts countOfGrandChildren = null;
				if ((1 == depth))
				{
					var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					countOfGrandChildren = base.GetGrandChildCounts(session, sourceEntityId);
				}
				
				resultViewData.Name = sourceEntity.Name;
				// GetItems receives the property name along with the filter, and its result, not
				// the raw collection, is what gets converted.
				var containedValueStreams = GetItems(session, sourceEntity.ContainedValueStreams, "ContainedValueStreams", filter);
				resultViewData.ContainedValueStreams = ViewDataServiceFactory.QueryViewDataCollection<ValueStreamsViewValueStreamViewData>(session, containedValueStreams, depth, filter, countOfGrandChildren);
				if (null != sourceEntity.Owner)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
				
			}
			else if (null != parentEntity)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}

		protected override void CopyToEntity(
			RiaSession session,
			Project targetEntity,
			ValueStreamsViewData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
			// The project itself is saved before its contained value streams are synchronised.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ContainedValueStreams, sourceViewData.ContainedValueStreams);
		}
		
		protected override Project CreateEntity(
			RiaSession session,
			object parentEntity)
		{
			// Returns null for any other parent. parentEntity must not be null, because the
			// wrapper check calls GetType on it.
			Project rootEntity = null;
			if (parentEntity is Organization)
			{
				var parentOrganization = (Organization) parentEntity;
				rootEntity = new Project();
				rootEntity.ParentOrganization = parentOrganization;
			}
			else if (parentEntity is IElement)
			{
				var parentElement = (IElement) parentEntity;
				rootEntity = new Project();
				parentElement.AddItemToOwnedElements(rootEntity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrapped parents are unwrapped and checked again.
				rootEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
				
			}
			return rootEntity;
		}
		

	}
}
