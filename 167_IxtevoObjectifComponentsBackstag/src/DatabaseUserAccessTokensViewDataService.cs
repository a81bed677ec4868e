/*
 * Presents a DatabaseUser as the list of its personal access tokens. Reading fetches the tokens
 * through GetItems under the PersonalAccessTokens name with the given filters, then turns them
 * into AccessTokenViewData through the view-data factory. The owner is taken from the user's
 * Owner, or from the parent when there is no entity. Writing saves the user, then passes both the
 * entity's token list and the incoming view data list to SaveOwnedEntityList.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class DatabaseUserAccessTokensViewDataService : EntityViewDataServiceBase<DatabaseUserAccessTokensViewData, DatabaseUser>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			DatabaseUserAccessTokensViewData resultViewData,
			object parentEntity,
			DatabaseUser sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			int nextDepth = System.Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{

                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are gathered only at depth 1 and passed with the collection;
                // at any other depth null is passed.
                if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}

				var itemsOfPersonalAccessTokens = GetItems(session, sourceEntity.PersonalAccessTokens, "PersonalAccessTokens", filter);
				// The token collection receives the same depth this call got, not a reduced one.
				resultViewData.PersonalAccessTokens = ViewDataServiceFactory.QueryViewDataCollection<AccessTokenViewData>(session, itemsOfPersonalAccessTokens, depth, filter, grandChildCounts);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(
			RiaSession session,
			DatabaseUser targetEntity,
			DatabaseUserAccessTokensViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
			// The user is saved before its owned token list is processed.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PersonalAccessTokens, sourceViewData.PersonalAccessTokens);
		}

		/// <summary>
		/// New users go into an IElement parent's owned elements. Wrappers are unwrapped
		/// recursively, and other parents yield null.
		/// </summary>
		protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
		{
			DatabaseUser returnValue = null;
			if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				returnValue = new DatabaseUser();
				parent.AddItemToOwnedElements(returnValue);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				returnValue = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return returnValue;
		}
	}
}
