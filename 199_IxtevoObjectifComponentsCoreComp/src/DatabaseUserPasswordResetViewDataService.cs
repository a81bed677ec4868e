/*
 * Maps a DatabaseUser into a password-reset view that carries password settings, the owner id and
 * a nested list of password-history views. PasswordSettingsService first fills the settings part
 * and hands back the user's histories through an out parameter; those histories are then turned
 * into child view data by the view data factory at the same depth and filter. Saving only persists
 * the entity, and creation attaches a new user to an element parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class DatabaseUserPasswordResetViewDataService : EntityViewDataServiceBase<DatabaseUserPasswordResetViewData, DatabaseUser>
	{
		#region CopyFrom/CopyTo

		protected override void CopyFromEntity(RiaSession session, DatabaseUserPasswordResetViewData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			IEnumerable<PasswordHistory> passwordHistories = new List<PasswordHistory>();
			// Called before the null check, so it also runs when sourceEntity is null; the
			// histories it returns feed the collection built at the end.
			PasswordSettingsService.InitPasswordSettingsViewWithPasswordHistoryView(resultViewData,
				session, sourceEntity, out passwordHistories);
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, entityId);
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// A new, unsaved user takes the parent entity as its owner.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			resultViewData.PasswordHistories = ViewDataServiceFactory.QueryViewDataCollection<PasswordHistoryViewData>(
				session, passwordHistories, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, DatabaseUserPasswordResetViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
		{
			DatabaseUser newEntity = null;
			if (parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				newEntity = new DatabaseUser();
				element.AddItemToOwnedElements(newEntity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps wrapper parents and retries with the wrapped instance.
				newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}

		#endregion

		#region Action methods

		#endregion
	}
}
