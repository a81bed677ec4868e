/*
 * Maps a NeedsRship entity to and from its dialog data: name, note, nested element view data,
 * owner id and per-user tab-position settings. Reading always loads the current database user's
 * tab settings first. Writing stores those settings back, copies name and note onto the entity,
 * updates the element data when it is present, and saves. CreateEntity attaches a new relationship
 * to a persona or an element, and unwraps wrapper parents by recursion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#region DOME generated imports
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	/// <summary>
	/// UseCaseComponent NeedsRshipDialogDataService class
	/// </summary>
	public class NeedsRshipDialogDataService : EntityViewDataServiceBase<NeedsRshipDialogData, NeedsRship>
	{
		protected override void CopyFromEntity(
			RiaSession session, NeedsRshipDialogData resultViewData, object parentEntity, NeedsRship sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Tab settings are looked up for the session's database user and keyed by the view
			// data's runtime type, so they are filled even when there is no source entity.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var myEntityId = EntityService.GetEntityId(session, sourceEntity);
					var grandChildCounts = GetGrandChildCounts(session, myEntityId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Note = sourceEntity.Note;
				// The element view data is queried for the same underlying instance, using the
				// entity type and the full depth rather than childDepth.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// The owner is the parent persona when one is set; otherwise OwnerEntityId stays
				// unset.
				if (sourceEntity.ParentPersona != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPersona);
				}
			}
			else
			{
				// For a new relationship, the owner id comes from the given parent, and the
				// element view data is initialised under that parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(
			RiaSession session, NeedsRship targetEntity, NeedsRshipDialogData sourceViewData)
		{
			// Settings are saved before the entity fields, keyed by the view data type in the same
			// way they were read.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Note = sourceViewData.Note;
			// A null Element leaves the instance's element fields untouched, while name and note
			// are always overwritten.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override NeedsRship CreateEntity(RiaSession session, object parentEntity)
		{
			NeedsRship entity = null;

			// Persona is tested before IElement, so a persona parent becomes ParentPersona rather
			// than the instance parent.
			if (parentEntity is Persona)
			{
				var parent = (Persona)parentEntity;
				entity = new NeedsRship(session);
				entity.ParentPersona = parent;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new NeedsRship(session);
				entity.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper that is neither a persona nor an element is unwrapped to its instance
				// and tried again; if that instance matches no branch either, the result is null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
