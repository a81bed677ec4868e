/*
 * Maps a ContextElementRuleApplication to and from its dialog view data, and creates new entities
 * under a given parent. CopyFromEntity fills the dialog from an existing entity; when there is
 * none, it prepares an empty dialog tied to the parent. CopyToEntity writes the edited values back
 * and saves. CreateEntity builds the entity that a new dialog will be written into. Name and
 * element data sit on the entity's Instance, and both copy directions go through it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class ContextElementRuleApplicationDialogDataService : EntityViewDataServiceBase<ContextElementRuleApplicationDialogData, ContextElementRuleApplication>
	{
		#region Protected Methods

		protected override void CopyFromEntity(RiaSession session, ContextElementRuleApplicationDialogData resultViewData, object parentEntity, ContextElementRuleApplication sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int actualDepth = Math.Max(0, depth - 1);

			var dbUser = session.GetDatabaseUser();
			// Tab position settings are loaded for the current database user and keyed by the view
			// data type, so they are filled whether or not an entity exists.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, dbUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				// Grandchild counts are requested only for the top-level call, where depth is 1.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<CoreComponent.CoreViewDatas.ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// OwnerEntityId stays unset when the entity has no parent rule.
				if (sourceEntity.ParentSystemContextRule != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextRule);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// With no entity yet, the element view data is initialised from the parent instead
				// of queried.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<CoreComponent.CoreViewDatas.ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ContextElementRuleApplication targetEntity, ContextElementRuleApplicationDialogData sourceViewData)
		{
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;
			// A null Element leaves the instance's element data untouched, while Name and
			// Description are always overwritten.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// parentEntity must not be null, because a null value fails both type tests and then
		/// throws at GetType(). Any other unmatched type returns null.
		/// </summary>
		protected override ContextElementRuleApplication CreateEntity(RiaSession session, object parentEntity)
		{
			ContextElementRuleApplication result = null;
			if (parentEntity is SystemContextRule)
			{
				var contextRule = (SystemContextRule)parentEntity;
				result = new ContextElementRuleApplication(session);
				result.ParentSystemContextRule = contextRule;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				result = new ContextElementRuleApplication(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the call repeats on its instance, so a wrapped
				// SystemContextRule still takes the first branch.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

		#endregion
	}
}
