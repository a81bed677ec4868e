/*
 * Maps an IGeneralisation entity to and from ClassGeneralizationDialogData, and stores each user's
 * tab position settings along with it. Reading copies the note and name, nests an ElementViewData
 * for the same entity and records the owner's id. With no entity, the owner id comes from the
 * parent and the element view data is initialised under that parent. Writing saves the tab
 * settings, copies the note and name, updates the element data if present and saves. Creation sets
 * the subclass, adds the generalisation to an element's owned elements, or unwraps a wrapper
 * first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	[EntityViewData(EntityType = typeof(IGeneralisation))]
	public class ClassGeneralizationDialogDataService : EntityViewDataServiceBase<ClassGeneralizationDialogData, IGeneralisation>
	{
		protected override void CopyFromEntity(RiaSession session, ClassGeneralizationDialogData resultViewData, object parentEntity, IGeneralisation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			DatabaseUser databaseUser = SessionExtension.GetDatabaseUser(session);
			// Tab settings are looked up by database user and view data type before the null
			// check, so they are filled even when there is no entity.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null) {
				if (depth == 1) {
					EntityId objectId = EntityService.GetEntityId(session, sourceEntity);
					GrandChildCounts grantChildCounts = GetGrandChildCounts(session, objectId);
				}

				resultViewData.Note = sourceEntity.Note;
				resultViewData.Name = sourceEntity.Name;
				// The element view data reads the same entity and gets depth unchanged, not a
				// reduced depth.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

				if (sourceEntity.Owner != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				} 
			}
			else 
			{
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
                // With no entity, element view data is still initialised against the parent, which
                // may be null here.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, IGeneralisation targetEntity, ClassGeneralizationDialogData sourceViewData)
		{
			// Tab settings are written before any entity field, keyed by the view data's runtime
			// type.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			
			targetEntity.Note = sourceViewData.Note;
			targetEntity.Name = sourceViewData.Name;

			// A null Element leaves the element-level fields of the entity untouched.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override IGeneralisation CreateEntity(RiaSession session, object parentEntity)
		{
			IGeneralisation entity = null;
			// IClass is checked before IElement, so a class parent becomes the SubClass rather
			// than an owner.
			if (parentEntity is IClass) {
				IClass parent = (IClass)parentEntity;
				entity = new IGeneralisation();
				entity.SubClass = parent;
			} else if (parentEntity is IElement) {
				IElement parent = (IElement)parentEntity;
				entity = new IGeneralisation();
				// Here the generalisation joins the element's owned elements instead of getting a
				// subclass.
				parent.AddItemToOwnedElements(entity);				
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// Unwrapping passes the inner instance back into this method; other types return
				// null, and a null parent throws at GetType.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
