/*
 * Builds the actor dialog's view data from an actor or from one of its revisions, and writes
 * dialog edits back to the actor. Reading an actor copies its business attributes, turns its
 * communicates relationships into communicating-use-case rows, and adds element-state and history
 * sub-views. When there is no actor yet, only the owner id and empty sub-views are prepared.
 * Creating an actor picks its owner by the parent's type and stamps an identifier from the chosen
 * stereotype. Saving writes attributes and element state, persists the actor, and then reconciles
 * its relationship list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class ActorDialogDataService : EntityAndRevisionViewDataServiceBase<ActorDialogData, IActor, IActorRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ActorDialogData resultViewData, object parentEntity, IActor sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// A diagram is swapped for its package, so a new actor's owner id and initial element
			// state refer to the package rather than to the diagram.
			if (parentEntity is UseCaseDiagram)
			{
				parentEntity = (parentEntity as UseCaseDiagram).Package;
			}

			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Dialog settings are loaded per database user and per view-data type, for existing
			// and new actors alike.
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				GrandChildCounts defaultMetricsT = null;

				// Grandchild counts are only computed for a top-level query (depth 1); at other
				// depths null is passed to the collection query.
				if (depth == 1)
				{
					defaultMetricsT = GetGrandChildCounts(session, EntityService.GetEntityId(session, sourceEntity));
				}
				
				// business attributes
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Abstract = sourceEntity.Abstract;
				resultViewData.Description = sourceEntity.ActorDescription;
				resultViewData.Identifier = sourceEntity.Identifier;

				// The property name is passed with the filter so that the items of this one
				// collection can be filtered.
				var communicatesRelationships = GetItems<ICommunicatesRelationship>( session, sourceEntity.CommunicatesRelationships, "CommunicatesRelationships", filter );

				resultViewData.CommunicatingUseCases = ViewDataServiceFactory.QueryViewDataCollection<CommunicatingUseCaseViewData>(
					session, communicatesRelationships, depth, filter, defaultMetricsT);

				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity, entityType, depth, filter);

				// An actor without an owner leaves OwnerEntityId at the view data's default.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else // new entity
			{
				// The parent here is already the package when a diagram was passed in.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// The identifier is set only here, at creation; CopyToEntity never writes Identifier back,
		/// so later edits cannot change it.
		/// </summary>
		protected override IActor CreateEntity(RiaSession session, object parentEntity, ActorDialogData sourceViewData)
		{
			IActor entity = CreateEntity(session, parentEntity);

			// GenerateIdentifier reads sourceViewData.Element.StereoTypeId, so unlike CopyToEntity
			// this path needs Element to be set.
			entity.Identifier = GenerateIdentifier(session, entity, sourceViewData);

			return entity;
		}

		protected override void CopyToEntity(RiaSession session, IActor targetEntity, ActorDialogData sourceViewData)
		{
			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

			// business attributes
			targetEntity.Name = sourceViewData.Name;
			targetEntity.Abstract = sourceViewData.Abstract;
			targetEntity.ActorDescription = sourceViewData.Description;

			// Element is optional on save; when it is absent, the element state is left unchanged.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}

			// The actor is persisted first, and then its CommunicatesRelationships are reconciled
			// against the CommunicatingUseCases rows from the dialog.
			session.SaveOrUpdate(targetEntity);

			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.CommunicatesRelationships, sourceViewData.CommunicatingUseCases);
		}

		/// <summary>
		/// Branches are tested in order: a parent that is an IPackage takes the first branch even
		/// if it is also an IElement. Wrappers are unwrapped and the method recurses on the inner
		/// instance. A parent that matches no branch yields null.
		/// </summary>
		protected override IActor CreateEntity(RiaSession session, object parentEntity)
		{
			IActor entity = null;

			// Ist der onwer das Package?
			if (parentEntity is IPackage)
			{
				IPackage package = (IPackage)parentEntity;
				entity = new IActor {Parent = package};
			}
			// Ist der Parent ein Component?
			else if (parentEntity is Pattern)
			{
				Pattern pattern = (Pattern)parentEntity;
				entity = new IActor {ParentAsPattern = pattern };
			}
			else if (parentEntity is IElement)
			{
				IElement owner = (IElement)parentEntity;
				entity = new IActor();
				owner.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		/// <summary>
		/// The revision path skips dialog settings and the owner id, and leaves the view data
		/// untouched when the revision is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActorDialogData resultViewData, object parentEntity, IActorRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				GrandChildCounts defaultMetricsT = null;

				if (depth == 1)
				{
					defaultMetricsT = GetGrandChildCounts(session, EntityService.GetEntityId(session, sourceEntity));
				}
				
				// business attributes
				resultViewData.Name = sourceEntity.Name;
				resultViewData.Abstract = sourceEntity.Abstract;
				resultViewData.Description = sourceEntity.ActorDescription;
				resultViewData.Identifier = sourceEntity.Identifier;

				var communicatesRelationships = GetItems<ICommunicatesRelationshipRevision>( session, sourceEntity.CommunicatesRelationships, "CommunicatesRelationships", filter );

				resultViewData.CommunicatingUseCases = ViewDataServiceFactory.QueryViewDataCollection<CommunicatingUseCaseViewData>(
					session, communicatesRelationships, depth, filter, defaultMetricsT);

				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity, depth, filter);
			}
		}
		
		private string GenerateIdentifier(RiaSession session, IActor actor, ActorDialogData sourceViewData)
		{
			// The stereotype id comes from the dialog's element state, and the generator is called
			// with true as its final argument.
			IStereoType stereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);

			return IdentifierGeneration.GenerateIdentifier(session, stereoType, actor, true);
		}
	}
}
