/*
 * Maps a diagram link that shows an actor generalization to and from its dialog view data. The
 * link itself holds only its owner diagram and a reference to the generalization. The
 * generalization is read and written as nested ActorGeneralizationDialogData through the view-data
 * factory, one level shallower than the link. Writing checks the entity version, then clears,
 * creates, or re-points and updates the referenced generalization before saving the link. Creation
 * attaches a new link to a use case diagram or an element parent and unwraps wrapped parents.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class ActorGeneralizationLinkDialogDataService : EntityAndRevisionViewDataServiceBase<ActorGeneralizationLinkDialogData, ActorGeneralizationLink, ActorGeneralizationLinkRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ActorGeneralizationLinkDialogData resultViewData, object parentEntity, ActorGeneralizationLink sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// level is one less than depth but never negative: depth 3 queries the nested
			// generalization at level 2, and depth 0 still queries at 0.
			var level = Math.Max(0, depth - 1);
			var nestingEntity = parentEntity;
			if((sourceEntity) != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Only at depth 1 are the link's grandchild counts fetched and passed on to the
				// nested query; at any other depth null is passed.
				if(depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				
				
				// A link without a generalization leaves SemanticElement unset.
				if((sourceEntity.ActorGeneralization) != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ActorGeneralizationDialogData>(session, sourceEntity.ActorGeneralization, level, filter, grandChildCounts);
				}
				
				if(sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
			}
			else
			{
				// A null source means a new link, so its owner is the parent it will be created
				// under.
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				
				// The nested generalization is initialized with the link's parent as its parent
				// entity.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ActorGeneralizationDialogData>(session, nestingEntity, level, filter);
			}
		}
		
		protected override void CopyToEntity(RiaSession session, ActorGeneralizationLink targetEntity, ActorGeneralizationLinkDialogData sourceViewData)
		{
			// The version the dialog was loaded with must equal the entity's current version.
			// Otherwise an EntityVersionConflict is thrown before any field is changed.
			if(EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			
			if(sourceViewData.SemanticElement == null)
			{
				targetEntity.ActorGeneralization = null;
			}
			else if(sourceViewData.SemanticElement.IsTransient)
			{
				var createdSemanticElementEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.ActorGeneralization = EntityService.QueryEntity<IActorGeneralization>(session, createdSemanticElementEntityId);
			}
			else
			{
				// The reference is replaced only when none is set or the dialog chose a different
				// generalization by id. For example, an unchanged id keeps the loaded reference,
				// and only its data is updated below.
				if(targetEntity.ActorGeneralization == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActorGeneralization))
				{
					targetEntity.ActorGeneralization = EntityService.QueryEntity<IActorGeneralization>(session, sourceViewData.SemanticElement.EntityId);
				}
				
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			// The link is saved after its reference is settled, including after any insert above.
			session.SaveOrUpdate(targetEntity);
		}
		
		/// <summary>
		/// Builds a link for a parent. A use case diagram becomes the owning diagram, another
		/// element becomes the parent of the link's instance, and a wrapper is unwrapped and tried
		/// again. Any other parent type yields null. The diagram test runs before the element test.
		/// </summary>
		protected override ActorGeneralizationLink CreateEntity(RiaSession session, object parentEntity)
		{
			ActorGeneralizationLink actorGeneralizationLink = null;
			
			if(parentEntity is UseCaseDiagram)
			{
				var diagram = (UseCaseDiagram)parentEntity;
				
				actorGeneralizationLink = new ActorGeneralizationLink(session);
				actorGeneralizationLink.UseCaseDiagram = diagram;
			}
			else if(parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				
				actorGeneralizationLink = new ActorGeneralizationLink(session);
				actorGeneralizationLink.Instance.Parent = element;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				actorGeneralizationLink = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return actorGeneralizationLink;
		}
		
		/// <summary>
		/// Reads only the nested generalization from the revision. No owner id is set, and a null
		/// revision leaves the view data untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActorGeneralizationLinkDialogData resultViewData, object parentEntity, ActorGeneralizationLinkRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
		{
			var level = Math.Max(0, depth - 1);
			if((sourceEntity) != null)
			{
				GrandChildCounts grandChildCounts = null;
				if(depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				
				if((sourceEntity.ActorGeneralization) != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ActorGeneralizationDialogData>(session, sourceEntity.ActorGeneralization, level, filter, grandChildCounts);
				}
			}
		}
	}
}
