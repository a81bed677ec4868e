/*
 * Builds the conference dialog view by filling its database-user and project-group selection
 * collections. Both collections are queried through the view-data factory from new empty lists,
 * with the given depth and filter passed on. The source and parent entities are not read.
 */
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using CollaborationComponent = Ixtevo.Objectif.Components.CollaborationComponent;
using CoreComponent = Ixtevo.Objectif.Components.CoreComponent;
using EntityComponent = Ixtevo.Objectif.Components.EntityComponent;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class ConferenceDialogDataService : EntityViewDataServiceBase<ConferenceDialogData, object>
	{
		protected override void CopyFromEntity(RiaSession session, ConferenceDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Typed empty lists fix the entity type for the factory while supplying no items, so
			// each collection is queried from zero entities.
			IEnumerable<EntityComponent.Entities.DatabaseUser> databaseUsers = new List<EntityComponent.Entities.DatabaseUser>();
			IEnumerable<EntityComponent.Entities.ProjectGroup> projectGroups = new List<EntityComponent.Entities.ProjectGroup>();
			resultViewData.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectDatabaseUserViewData>(session, databaseUsers, depth, filter);
			resultViewData.ProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectGroupViewData>(session, projectGroups, depth, filter);
		}
	}
}
