/*
 * Fills a dialog for choosing several project users from a Project, using the same steps as the
 * single-user dialog above. Filtered ProjectUsers are fetched, converted by the factory into
 * SelectProjectUserViewData rows and stored in ProjectUsers. The owner id comes from the project's
 * owner, or from the parent entity when there is no project.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class SelectProjectUsersDialogDataService : EntityViewDataServiceBase<SelectProjectUsersDialogData, Project>
	{
		protected override void CopyFromEntity(RiaSession session, SelectProjectUsersDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			System.Collections.Generic.IEnumerable<ProjectUser> sourceCollection = new System.Collections.Generic.List<ProjectUser>();
			if (sourceEntity != null)
			{
				// The property name "ProjectUsers" and the filter go to GetItems along with the
				// collection. Without a project, the empty list stays in place.
				sourceCollection = GetItems<ProjectUser>(session, sourceEntity.ProjectUsers, "ProjectUsers", filter);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					// Counts are fetched only at depth 1; otherwise the factory receives null for
					// them.
					grandChildCounts = GetGrandChildCounts(session, EntityService.GetEntityId(session, sourceEntity));
				}
				resultViewData.ProjectUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectUserViewData>(session, sourceCollection, depth, filter, grandChildCounts);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// Only the owner id is set in this case, and ProjectUsers stays unassigned.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
