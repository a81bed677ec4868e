/*
 * Maps communicates relationships and their revisions to CommunicatingUseCaseViewData and back.
 * The two copy-from methods read the linked use case, its stereotype and its current state into
 * the view data, and only the live-entity version also fills the owner id. CreateEntity attaches a
 * new relationship to an actor or element parent, unwrapping domain entity wrappers first.
 * CopyToEntity fills defaults, resolves the use case and, for new entities, the actor from ids,
 * then saves through the session.
 */
using System;

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class CommunicatingUseCaseViewDataService : EntityAndRevisionViewDataServiceBase<CommunicatingUseCaseViewData, ICommunicatesRelationship, ICommunicatesRelationshipRevision>
    {
        #region ViewDataService
        protected override void CopyFromEntity(RiaSession session, CommunicatingUseCaseViewData resultViewData, object parentEntity, ICommunicatesRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
		    // The stereotype hierarchy is computed only when the relationship, its use case and
		    // that use case's stereotype are all present; otherwise this method leaves it unset.
		    if (sourceEntity != null && sourceEntity.UseCase != null && sourceEntity.UseCase.StereoType != null)
      		{
        		resultViewData.StereoTypeHierarchy = sourceEntity.UseCase.StereoType.GetStereoTypeHierarchy(session);
      		}
		    
      // A null source means view data for a relationship that does not exist yet, so only the
      // owner id is filled, taken from the parent passed in.
      if (sourceEntity != null)
      {
        if (sourceEntity.UseCase != null)
        {
          resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
          resultViewData.UseCaseName = sourceEntity.UseCase.Name;
          if (sourceEntity.UseCase.StereoType != null)
          {
              resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCase.StereoType);
              resultViewData.StereoTypeName = sourceEntity.UseCase.StereoType.Name;
          }
          
          if (sourceEntity.UseCase.CurrentState != null)
          {
            resultViewData.CurrentStateIcon = sourceEntity.UseCase.CurrentState.Icon;
            resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.UseCase.CurrentState);
            resultViewData.CurrentStateName = sourceEntity.UseCase.CurrentState.Name;
          }
        }

        // This is the relationship's own owner, not the use case's, and it lands in OwnerEntityId,
        // which CopyToEntity later checks to find an actor.
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
      }
        }

        /// <summary>
        /// Same mapping as CopyFromEntity but for a stored revision; no owner id is written here,
        /// not even when the source is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, CommunicatingUseCaseViewData resultViewData, object parentEntity, ICommunicatesRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
			if (sourceEntity != null && sourceEntity.UseCase != null && sourceEntity.UseCase.StereoType != null)
      		    resultViewData.StereoTypeHierarchy = sourceEntity.UseCase.StereoType.GetStereoTypeHierarchy(session);
			
            if (sourceEntity != null && sourceEntity.UseCase != null)
            {
                resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
                resultViewData.UseCaseName = sourceEntity.UseCase.Name;
                if (sourceEntity.UseCase.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCase.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.UseCase.StereoType.Name;
                }

                if (sourceEntity.UseCase.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.UseCase.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.UseCase.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.UseCase.CurrentState.Name;
                }
            }
        }
        protected override void CopyToEntity(RiaSession session, ICommunicatesRelationship targetEntity, CommunicatingUseCaseViewData sourceViewData)
        {
            // The actor is resolved from the owner id only for entities not yet persisted and only
            // when the owner id's type name equals the IActor full name; an existing relationship
            // keeps its actor, and an owner of any other type sets nothing here.
            if (targetEntity.IsEntityTransient && sourceViewData.OwnerEntityId != null && sourceViewData.OwnerEntityId.EntityTypeId == typeof(IActor).FullName)
            {
                targetEntity.Actor = EntityService.QueryEntity<IActor>(session, sourceViewData.OwnerEntityId);
            }
			
					// Set initial Name and StereoType in viewdata create - otherwise these are missing in CheckConsistency in save
					if(targetEntity.Name == null)
					{
						targetEntity.Name = string.Empty;
					}
          
          // A missing stereotype is replaced by the session's global stereotype for the entity's
          // runtime type.
          if (targetEntity.StereoType == null)
          {
            targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());
          }
					
            // The use case is reassigned on every call from UseCaseId, so the id in the view data
            // decides the link.
            targetEntity.UseCase = EntityService.QueryEntity<IUseCase>(session, sourceViewData.UseCaseId);
            
            // Saving comes after all assignments, so the entity is persisted with name, stereotype
            // and use case already set.
            session.SaveOrUpdate(targetEntity);

        }
        
        /// <summary>
        /// Builds an unsaved relationship tied to its parent; returns null when the parent is
        /// neither an actor, an element nor a domain entity wrapper.
        /// </summary>
        protected override ICommunicatesRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            ICommunicatesRelationship newEntity = null;

            // The actor test comes first, so a parent that is both an IActor and an IElement gets
            // its Actor set and is not added to owned elements.
            if (parentEntity is IActor)
            {
                IActor owningActor = (IActor) parentEntity;
                newEntity = new ICommunicatesRelationship();

                newEntity.Actor = owningActor;
            }
            else if (parentEntity is IElement)
            {
                IElement owningElement = (IElement) parentEntity;
                newEntity = new ICommunicatesRelationship();

                owningElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped to its underlying instance and the method recurses, so
                // the actor or element rules apply to the wrapped object.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
        
#endregion
        
    }
}
