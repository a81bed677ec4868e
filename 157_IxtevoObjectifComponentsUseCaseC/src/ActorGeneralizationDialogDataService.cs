/*
 * Maps an actor generalization, or a stored revision of one, to and from its dialog view data, and
 * creates new generalizations under a parent. Reading copies the note and name, hands the nested
 * element part to the view-data factory and records the owner's id. Writing stores the tab
 * settings, copies the fields back, updates the element part and saves the entity through the
 * session. For a new dialog, with no source entity, only the owner id and a freshly initialized
 * element part are filled in.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class ActorGeneralizationDialogDataService : EntityAndRevisionViewDataServiceBase<ActorGeneralizationDialogData, IActorGeneralization, IActorGeneralizationRevision>
	{
		/// <summary>
		/// Tab position settings are loaded for the current database user and this view-data type
		/// before the null check, so a new, empty dialog also opens with the user's saved layout.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ActorGeneralizationDialogData resultViewData, object parentEntity, IActorGeneralization sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			var level = Math.Max(0, depth - 1);
			var databaseUser = session.GetDatabaseUser();
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
			if((sourceEntity) != null)
			{
				// Grandchild counts are looked up only when depth is exactly 1; every other depth
				// skips that query.
				if(depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, entityId);
				}
				
				
				resultViewData.Note = sourceEntity.Note;
				resultViewData.Name = sourceEntity.Name;
				// The element part is queried from the same source entity with the unchanged depth
				// and filter, not the reduced level.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
				
				// OwnerEntityId stays unset when the generalization has no owner.
				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// With no source entity the dialog describes a generalization not yet created, so
				// the owner is the parent it will be created under, if there is one.
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}
		
		protected override void CopyToEntity(RiaSession session, IActorGeneralization targetEntity, ActorGeneralizationDialogData sourceViewData)
		{
			// Tab settings are written back first, independently of the entity fields.
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			
			targetEntity.Note = sourceViewData.Note;
			targetEntity.Name = sourceViewData.Name;
			// A null element part leaves the entity's element data as it was.
			if(sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}
			session.SaveOrUpdate(targetEntity);
		}
		
		/// <summary>
		/// Returns a new generalization attached to its parent. An actor parent becomes its
		/// specialized actor, another element takes it into its owned elements, and a wrapper is
		/// unwrapped and tried again. A parent of any other type yields null. Because the actor
		/// test runs first, an object that is both actor and element takes the actor branch.
		/// </summary>
		protected override IActorGeneralization CreateEntity(RiaSession session, object parentEntity)
		{
			IActorGeneralization actorGeneralization = null;
			
			if(parentEntity is IActor)
			{
				var actor = (IActor)parentEntity;
				
				actorGeneralization = new IActorGeneralization();
				actorGeneralization.SpecializedActor = actor;
			}
			else if(parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				
				actorGeneralization = new IActorGeneralization();
				element.AddItemToOwnedElements(actorGeneralization);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				actorGeneralization = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return actorGeneralization;
		}
		
		/// <summary>
		/// Reads like CopyFromEntity but from a revision. No tab settings or owner id are set, and
		/// a null revision leaves the view data untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActorGeneralizationDialogData resultViewData, object parentEntity, IActorGeneralizationRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
		{
			var level = Math.Max(0, depth - 1);
			if((sourceEntity) != null)
			{
				if(depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, entityId);
				}
				
				
				resultViewData.Note = sourceEntity.Note;
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, depth, filter);
			}
		}
	}
}
