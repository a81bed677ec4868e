/*
 * Builds the conference view's user collection through the view-data factory. The collection
 * starts from a new empty list of database users, so it is queried from zero entities, and the
 * source and parent are not read.
 */
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using CoreComponent = Ixtevo.Objectif.Components.CoreComponent;
using EntityComponent = Ixtevo.Objectif.Components.EntityComponent;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class ConferenceViewDataService : EntityViewDataServiceBase<ConferenceViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, ConferenceViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<EntityComponent.Entities.DatabaseUser> conferenceUsers = new List<EntityComponent.Entities.DatabaseUser>();
			resultViewData.ConferenceUsers = ViewDataServiceFactory.QueryViewDataCollection<ConferenceUserViewData>(session, conferenceUsers, depth, filter);
		}
	}
}
