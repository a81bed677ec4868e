/*
 * Maps a class extension point to and from its dialog view data. CopyFromEntity loads the current
 * database user's tab-position settings. It then fills name, note, the embedded element view data
 * and the constraint view data collection from an existing entity, or only the owner id and
 * initialized element data when there is none. CopyToEntity writes those fields and settings back,
 * saves the entity and then syncs its owned constraints. CreateEntity builds a new entity attached
 * to a class or element parent.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	public class ClassExtensionPointDialogDataService : EntityViewDataServiceBase<ClassExtensionPointDialogData, ClassExtensionPoint>
	{
		protected override void CopyFromEntity(RiaSession session, ClassExtensionPointDialogData resultViewData, object parentEntity, ClassExtensionPoint sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Settings are read on every load, whether or not an entity exists, and CopyToEntity
			// writes them back under the same view data type.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
			if ((IElement)(object)sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only for the top-level call; at any other depth
				// grandChildCounts stays null when handed to the constraint collection query.
				if (depth == 1)
				{
					EntityId entity = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entity);
				}
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Note = sourceEntity.Note;
				// Constraints pass through GetItems with the filter list under the key
				// "Constraints" before being turned into view data at the same depth.
				IEnumerable<ClassExtensionPointConstraint> items = GetItems(session, sourceEntity.Constraints, "Constraints", filter);
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
				resultViewData.Constraints = ViewDataServiceFactory.QueryViewDataCollection<ClassExtensionPointConstraintViewData>(session, items, depth, filter, grandChildCounts);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					// With no source entity, only the owner id and initialized element view data
					// are set; name, note and constraints keep their defaults.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ClassExtensionPoint targetEntity, ClassExtensionPointDialogData sourceViewData)
		{
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Name = sourceViewData.Name;
			targetEntity.Note = sourceViewData.Note;
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}
			// The entity is saved before the owned constraint list is synchronized, so that list
			// is processed against an owner already in the session.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Constraints, sourceViewData.Constraints);
		}

		/// <summary>
		/// An unrecognized parent type yields null. A null parent fails both type tests and throws
		/// at GetType. A wrapper is unwrapped and the method recurses with its instance.
		/// </summary>
		protected override ClassExtensionPoint CreateEntity(RiaSession session, object parentEntity)
		{
			ClassExtensionPoint result = null;
			if (parentEntity is IClass)
			{
				IClass @class = (IClass)parentEntity;
				result = new ClassExtensionPoint();
				result.Class = @class;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				result = new ClassExtensionPoint();
				element.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
