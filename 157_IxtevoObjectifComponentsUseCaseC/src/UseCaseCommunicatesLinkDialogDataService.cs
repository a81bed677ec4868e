/*
 * Maps a diagram link that shows a communicates relationship to and from its dialog view data, and
 * creates such links under a parent. Reading fills the nested UseCaseCommunicatesDialogData one
 * level shallower than the link and records the owning diagram's id. Writing clears, inserts, or
 * re-points and updates the referenced relationship, then saves the link through the session.
 * Revisions are read the same way but without an owner id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseCommunicatesLinkDialogDataService : EntityAndRevisionViewDataServiceBase<UseCaseCommunicatesLinkDialogData, UseCaseCommunicatesLink, UseCaseCommunicatesLinkRevision>
	{
		protected override void CopyFromEntity(RiaSession session, UseCaseCommunicatesLinkDialogData resultViewData, object parentEntity, UseCaseCommunicatesLink sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// level is depth minus one, floored at zero: depth 2 reads the nested relationship at
			// level 1, and depth 0 stays at 0.
			var level = Math.Max(0, depth - 1);
			var nestingEntity = parentEntity;
			if((sourceEntity) != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1 and passed to the nested query; at
				// any other depth the nested query receives null.
				if(depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				
				
				// A link with no relationship leaves SemanticElement unset.
				if((sourceEntity.CommunicatesRelationship) != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseCommunicatesDialogData>(session, sourceEntity.CommunicatesRelationship, level, filter, grandChildCounts);
				}
				
				if(sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
			}
			else
			{
				// A null source means a new link, so the parent it will be created under is
				// recorded as its owner.
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				
				// The nested relationship is initialized with the link's parent as its parent
				// entity.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<UseCaseCommunicatesDialogData>(session, nestingEntity, level, filter);
			}
		}
		
		/// <summary>
		/// The nested relationship decides what the link points to. Null clears the reference. A
		/// transient one is inserted, then loaded by its new id. An existing one replaces the
		/// reference only when none is set or its id differs, and its data is updated in either
		/// case.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, UseCaseCommunicatesLink targetEntity, UseCaseCommunicatesLinkDialogData sourceViewData)
		{
			if(sourceViewData.SemanticElement == null)
			{
				targetEntity.CommunicatesRelationship = null;
			}
			else if(sourceViewData.SemanticElement.IsTransient)
			{
				var createdSemanticElementEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.CommunicatesRelationship = EntityService.QueryEntity<ICommunicatesRelationship>(session, createdSemanticElementEntityId);
			}
			else
			{
				if(targetEntity.CommunicatesRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.CommunicatesRelationship))
				{
					targetEntity.CommunicatesRelationship = EntityService.QueryEntity<ICommunicatesRelationship>(session, sourceViewData.SemanticElement.EntityId);
				}
				
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			// The link is saved only after its reference is settled, so any insert above has
			// already happened.
			session.SaveOrUpdate(targetEntity);
		}
		
		/// <summary>
		/// Creates a link attached to its parent. A use case diagram becomes its owner, another
		/// element becomes the parent of the link's instance, and a wrapper is unwrapped and tried
		/// again. Any other parent type yields null. A diagram is tested before the general element
		/// case.
		/// </summary>
		protected override UseCaseCommunicatesLink CreateEntity(RiaSession session, object parentEntity)
		{
			UseCaseCommunicatesLink useCaseCommunicatesLink = null;
			
			if(parentEntity is UseCaseDiagram)
			{
				var diagram = (UseCaseDiagram)parentEntity;
				
				useCaseCommunicatesLink = new UseCaseCommunicatesLink(session);
				useCaseCommunicatesLink.UseCaseDiagram = diagram;
			}
			else if(parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				
				useCaseCommunicatesLink = new UseCaseCommunicatesLink(session);
				useCaseCommunicatesLink.Instance.Parent = element;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				useCaseCommunicatesLink = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return useCaseCommunicatesLink;
		}
		
		/// <summary>
		/// Fills only the nested relationship from the revision. No owner id is set, and a null
		/// revision leaves the view data untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseCommunicatesLinkDialogData resultViewData, object parentEntity, UseCaseCommunicatesLinkRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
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
				
				if((sourceEntity.CommunicatesRelationship) != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseCommunicatesDialogData>(session, sourceEntity.CommunicatesRelationship, level, filter, grandChildCounts);
				}
			}
		}
	}
}
