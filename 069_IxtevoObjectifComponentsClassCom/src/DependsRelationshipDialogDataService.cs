/*
 * Maps a depends relationship to and from its dialog view data. CopyFromEntity loads the user's
 * tab-position settings. It then copies constraints, name, note, embedded element view data and
 * owner id from an existing relationship, or only the owner id and initialized element data when
 * there is none. CopyToEntity writes the same fields and settings back and saves the relationship.
 * CreateEntity makes a relationship under an element parent.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
	public class DependsRelationshipDialogDataService : EntityViewDataServiceBase<DependsRelationshipDialogData, IDependsRelationship>
	{
		protected override void CopyFromEntity(RiaSession session, DependsRelationshipDialogData resultViewData, object parentEntity, IDependsRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			DatabaseUser databaseUser = session.GetDatabaseUser();
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
			if ((IElement)(object)sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId entity = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entity);
				}
				// Constraints are carried over as a single value, not expanded into a child view
				// data collection.
				resultViewData.Constraints = sourceEntity.Constraints;
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Note = sourceEntity.Note;
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					// For a new relationship only the owner id and initialized element data are
					// set.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, IDependsRelationship targetEntity, DependsRelationshipDialogData sourceViewData)
		{
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Constraints = sourceViewData.Constraints;
			targetEntity.Name = sourceViewData.Name;
			targetEntity.Note = sourceViewData.Note;
			// Element view data is applied only when the client sent it; a null Element leaves the
			// element fields untouched.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Only element parents, and wrappers unwrapped by recursion, are handled. Any other
		/// non-null parent returns null, and a null parent throws at GetType.
		/// </summary>
		protected override IDependsRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			IDependsRelationship result = null;
			if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				result = new IDependsRelationship();
				result.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
