/*
 * Converts a ContextRuleApplication to and from its dialog view data, and creates a fresh one
 * below a rule or element. Reading loads per-user tab settings and then either queries the element
 * view of an existing entity or initialises one from the parent. Writing stores the settings,
 * copies name, description and element data onto the entity's Instance, and saves the entity.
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
	public class ContextRuleApplicationDialogDataService : EntityViewDataServiceBase<ContextRuleApplicationDialogData, ContextRuleApplication>
	{
		#region Protected Methods

		protected override void CopyFromEntity(RiaSession session, ContextRuleApplicationDialogData resultViewData, object parentEntity, ContextRuleApplication sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int actualDepth = Math.Max(0, depth - 1);

			var dbUser = session.GetDatabaseUser();
			// The settings are filled before the null check, so even a dialog for a new entity
			// carries them.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, dbUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				// Only the outermost request, at depth 1, asks for grandchild counts.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<CoreComponent.CoreViewDatas.ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// Without a parent rule the dialog has no owner id.
				if (sourceEntity.ParentSystemContextRule != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextRule);
				}
			}
			else
			{
				// For a new entity the owner is the parent the dialog was opened from, if any.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<CoreComponent.CoreViewDatas.ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ContextRuleApplication targetEntity, ContextRuleApplicationDialogData sourceViewData)
		{
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;
			// Element data is pushed into the instance only when the dialog sent some.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			// Saving comes last, after all fields and the nested element data have been applied.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Returns null for any parent that is not a rule, an element or a wrapper. A null parent
		/// throws at GetType().
		/// </summary>
		protected override ContextRuleApplication CreateEntity(RiaSession session, object parentEntity)
		{
			ContextRuleApplication result = null;
			if (parentEntity is SystemContextRule)
			{
				var contextRule = (SystemContextRule)parentEntity;
				result = new ContextRuleApplication(session);
				result.ParentSystemContextRule = contextRule;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				result = new ContextRuleApplication(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps the domain wrapper and retries with the wrapped instance.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

		#endregion
	}
}
