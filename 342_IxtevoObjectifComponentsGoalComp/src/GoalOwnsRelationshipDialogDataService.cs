using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Class for database services of class Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipDialogData
	/// </summary>
	public class GoalOwnsRelationshipDialogDataService : EntityViewDataServiceBase<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipDialogData, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship>
	{
		/// <summary>
		/// Copies the values of the source entity into the given view data
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="resultViewData">target for the copy operation</param>
		/// <param name="parentEntity">parent entity, if available</param>
		/// <param name="sourceEntity">source entity</param>
		/// <param name="entityType">runtime type of the entity, this is important, if polymorphism is used</param>
		/// <param name="depth">levels of related entities, that should be included</param>
		/// <param name="filter">filters for related entities, that should be included</param>
		protected override void CopyFromEntity(RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// Tab positions are loaded for the current database user even when sourceEntity is
			// null, so a dialog for a new relation still restores the user's layout.
			int childDepth = Math.Max(0, depth - 1);
			Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser currentDatabaseUser = session.GetDatabaseUser();
			// Settings are keyed by the runtime view data type, so a subclassed dialog keeps its
			// own layout.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, currentDatabaseUser, resultViewData.GetType());
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Counts are needed only at depth 1, where children are not loaded but the element
				// section may still have to show how many exist.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.Content = sourceEntity.Content;
				resultViewData.Weight = sourceEntity.Weight;
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.EffectOnStakeholders = sourceEntity.EffectOnStakeholders;
				// Shared element fields come from the same underlying instance as the relation, at
				// the full depth with entityType passed on.
				resultViewData.Element =  ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.Stakeholder != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Stakeholder);
				}
			}
            else
            {
                // For a new relation only the owner id and a blank element section are prepared,
                // so the dialog opens bound to its future parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
		}

		/// <summary>
		/// Copies the values of the source view data into the given entity
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="targetEntity">target for the copy operation</param>
		/// <param name="sourceViewData">source view data</param>
		protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship targetEntity, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipDialogData sourceViewData)
		{
            // View settings are saved before any entity field, so the layout is kept even when a
            // later step fails.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Content = sourceViewData.Content;
			targetEntity.Weight = sourceViewData.Weight;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.EffectOnStakeholders = sourceViewData.EffectOnStakeholders;
            // A null Element section leaves the shared element fields unchanged instead of
            // clearing them.
            if (sourceViewData.Element != null)
            {
			    ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates the entity that will correspond to a view data object
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="parentEntity">parent entity, if available</param>
		protected override Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship result = null;

			if (parentEntity is Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder)
			{
				Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder pStakeholder = (Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder)parentEntity;
				result = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship(session);
				result.Stakeholder =  pStakeholder;
			}
			else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement pElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
				result = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship(session);
				result.Instance.Parent = pElement;
			}
			else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

	}
}
