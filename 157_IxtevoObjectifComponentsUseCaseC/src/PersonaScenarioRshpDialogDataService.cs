/*
 * Maps a PersonaScenarioRshp entity to and from its dialog data: name, note, nested element view
 * data, owner id and the current user's tab-position settings. Reading always fetches those tab
 * settings before looking at the entity. Writing saves the settings, copies name and note back
 * onto the entity, updates the element data when it is present, and calls SaveOrUpdate.
 * CreateEntity attaches a new relationship to a persona or an element, and unwraps wrapper parents
 * by recursion.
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
	/// UseCaseComponent PersonaScenarioRshpDialogDataService class
	/// </summary>
	public class PersonaScenarioRshpDialogDataService : EntityViewDataServiceBase<PersonaScenarioRshpDialogData, PersonaScenarioRshp>
	{
		protected override void CopyFromEntity(
			RiaSession session, PersonaScenarioRshpDialogData resultViewData, object parentEntity, PersonaScenarioRshp sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Tab settings are keyed by the session's database user and the view data's runtime
			// type, and they are filled whether or not a source entity exists.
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
				// Element view data is queried for the underlying instance at the full depth, with
				// the entity type, rather than at childDepth.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// The parent persona, when set, supplies the owner id; otherwise OwnerEntityId
				// stays unset.
				if (sourceEntity.ParentPersona != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPersona);
				}
			}
			else
			{
				// For a new relationship, the owner id comes from the parent when given, and the
				// element view data is initialised under that parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(
			RiaSession session, PersonaScenarioRshp targetEntity, PersonaScenarioRshpDialogData sourceViewData)
		{
			// Tab settings are written back under the same view data type that keyed them on read.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Note = sourceViewData.Note;
			// Name and note are always overwritten, but a null Element leaves the instance's
			// element fields as they were.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override PersonaScenarioRshp CreateEntity(RiaSession session, object parentEntity)
		{
			PersonaScenarioRshp entity = null;

			// Persona is tested before IElement, so a persona parent is stored as ParentPersona,
			// not as the instance parent.
			if (parentEntity is Persona)
			{
				var parent = (Persona)parentEntity;
				entity = new PersonaScenarioRshp(session);
				entity.ParentPersona = parent;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new PersonaScenarioRshp(session);
				entity.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper that is neither a persona nor an element is unwrapped to its
				// underlying instance and the method recurses; if that instance matches no branch
				// either, the result is null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
