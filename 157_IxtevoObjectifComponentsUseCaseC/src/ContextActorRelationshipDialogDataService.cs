/*
 * Maps a context-actor relationship entity to and from its dialog view data, and creates new
 * relationships under a parent. CopyFromEntity fills the dialog from an existing entity, or seeds
 * it from the parent when no entity is given. CopyToEntity writes the edited fields back and saves
 * the entity. CreateEntity attaches a new relationship to whichever kind of parent it receives.
 * The nested Element view data is handed to ViewDataServiceFactory in both directions, and tab
 * position settings are read per database user and stored again on save.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class ContextActorRelationshipDialogDataService: EntityViewDataServiceBase<ContextActorRelationshipDialogData, ContextActorRelationship>
	{
		protected override void CopyFromEntity(RiaSession session, ContextActorRelationshipDialogData resultViewData, object parentEntity, ContextActorRelationship sourceEntity,
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var databaseUser = session.GetDatabaseUser();
			// Tab positions are loaded per database user and per view data type before any entity
			// check, so they are set even for a new dialog.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				//Determine the count of childs and grand childs.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				resultViewData.Caption = sourceEntity.Caption;
				resultViewData.Description = sourceEntity.Description;
				resultViewData.Name = sourceEntity.Instance.Name;
				// The element part is queried through the factory with the same depth and filter,
				// so nested view data follows the same limits as this one.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

				// OwnerEntityId stays unset when the relationship has no planned system.
				if (sourceEntity.PlannedSystem != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PlannedSystem);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					// With no entity yet, the owner is the parent if there is one.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// The element part is initialised against the parent rather than queried, since
				// there is no instance to read from.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ContextActorRelationship targetEntity, ContextActorRelationshipDialogData sourceViewData)
		{
			// View settings are saved before the entity fields, whatever the rest of the data
			// holds.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

			targetEntity.Caption = sourceViewData.Caption;
			targetEntity.Description = sourceViewData.Description;
			targetEntity.Instance.Name = sourceViewData.Name;

			// A null Element leaves the instance's element fields as they were; only Name above is
			// always overwritten.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override ContextActorRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			ContextActorRelationship entity = null;

			// The planned system is recognised by comparing the exact full type name string, so a
			// subclass of that type does not take this branch.
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")
			{
				AbstractDomainEntityWrapper plannedSystem = (AbstractDomainEntityWrapper) parentEntity;
				entity = new ContextActorRelationship(session);
				entity.SetOwnerWrapper(plannedSystem);
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement) parentEntity;
				entity = new ContextActorRelationship(session);
				entity.Instance.Parent = element;
			}
			else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Any other wrapper is unwrapped to its underlying instance and the method
				// recurses, so an instance that is an IElement ends up in the branch above.
				entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			// Null is returned for a null parent or for a parent that matches none of the
			// branches.
			return entity;
		}
	}
}
