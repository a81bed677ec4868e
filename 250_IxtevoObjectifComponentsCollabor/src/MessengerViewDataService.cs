/*
 * Produces MessengerViewData whose Chats collection the factory builds from an empty Chat list.
 * The source entity is typed object and never read, so this method adds no chats to the result.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class MessengerViewDataService : EntityViewDataServiceBase<MessengerViewData, object>
	{

		#region Copy to view data

		protected override void CopyFromEntity(
			RiaSession session,
			MessengerViewData resultViewData,
			object parentEntity,
			object sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			var chats = new List<Chat>();

			// copy owned entities
			resultViewData.Chats = ViewDataServiceFactory.QueryViewDataCollection<ChatViewData>(session, chats, depth, filter);
		}
		#endregion

	}
}
