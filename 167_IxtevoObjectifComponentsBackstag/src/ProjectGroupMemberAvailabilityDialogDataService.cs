/*
 * Fills a project dialog's view data with the project's groups and owner id, and creates projects
 * under an organization or owned-element parent. Groups become ProjectGroupContextViewData through
 * the view data factory at the same depth and filter. Saving only persists the project, since no
 * field is copied back from the view data.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class
		ProjectGroupMemberAvailabilitiesDialogDataService
		: EntityViewDataServiceBase<ProjectGroupMemberAvailabilitiesDialogData, Project>
	{
		#region Methods

		protected override void CopyFromEntity(
			RiaSession session, ProjectGroupMemberAvailabilitiesDialogData resultViewData, object parentEntity,
			Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Stays empty for a new project, which has no groups yet.
			IEnumerable<ProjectGroup> projectGroups = new List<ProjectGroup>();

			if(sourceEntity != null)
			{
				projectGroups = sourceEntity.ProjectGroups;
				GrandChildCounts grandChildCounts = null;
				if(depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				// The owner id comes from the project's owner; for a new project it comes from the
				// parent entity instead.
				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
			// Runs for new projects too, yielding a collection built from the empty list.
			resultViewData.ProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupContextViewData>(session, projectGroups, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectGroupMemberAvailabilitiesDialogData sourceViewData)
		{
			// No dialog field is written to the project; SaveOrUpdate alone persists it.
			session.SaveOrUpdate(targetEntity);
		}

		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			Project newEntity = null;
			if(parentEntity is Organization)
			{
				Organization owner = (Organization) parentEntity;

				newEntity = new Project();
				newEntity.ParentOrganization = owner;
			}
			else if(parentEntity is IElement)
			{
				IElement owner = (IElement) parentEntity;

				newEntity = new Project();
				owner.AddItemToOwnedElements(newEntity);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and resolved again by type; any other parent type returns
				// null.
				newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return newEntity;
		}

		#endregion
	}
}
