/*
 * Maps persona scenario relationships and their revisions to OwnedPersonaViewData and back. The
 * copy-from methods read the source persona, its stereotype and the persona scenario held as the
 * instance's server element. Only the live version adds the stereotype hierarchy and the owning
 * parent persona. Creation has two paths: when the view data's owner is a persona scenario, the
 * relationship is built under the chosen persona and targeted at that scenario, otherwise it is
 * attached to the given parent. CopyToEntity resolves persona and scenario from ids and saves.
 */
using System.Collections.Generic;

using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class OwnedPersonaViewDataService : EntityAndRevisionViewDataServiceBase<OwnedPersonaViewData, PersonaScenarioRshp, PersonaScenarioRshpRevision>
    {
        #region ViewDataService
        protected override void CopyFromEntity(RiaSession session, OwnedPersonaViewData resultViewData, object parentEntity, PersonaScenarioRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
		    
      // Unlike the persona stereotype fields below, the hierarchy is requested whenever a source
      // persona exists, passing its stereotype as it is.
      if (sourceEntity != null && sourceEntity.SourcePersona != null)
      {
        resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.SourcePersona.StereoType, session);
      }
      if (sourceEntity != null)
      {
        if (sourceEntity.SourcePersona != null)
        {
          resultViewData.PersonaId = EntityService.GetEntityId(session, sourceEntity.SourcePersona);
          resultViewData.PersonaIdentifier = sourceEntity.SourcePersona.Identifier;
          // Name and stereotype come from the persona's wrapped Instance, while the identifier is
          // read from the persona wrapper itself.
          resultViewData.PersonaName = sourceEntity.SourcePersona.Instance.Name;
          if (sourceEntity.SourcePersona.Instance.StereoType != null)
          {
              resultViewData.PersonaStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourcePersona.Instance.StereoType);
              resultViewData.PersonaStereoTypeName = sourceEntity.SourcePersona.Instance.StereoType.Name;
          }
          
        }
        // The persona scenario is the instance's server element; its id goes into
        // PersonaScenarioId, which CopyToEntity reads back.
        if (sourceEntity.Instance.ServerElement != null) {
          resultViewData.PersonaScenarioId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
        }
        
        // The parent persona becomes OwnerEntityId; without a source, the passed parent is used
        // instead.
        if (sourceEntity.ParentPersona != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPersona);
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
        /// Revision variant: no stereotype hierarchy and no owner id, and a null source leaves the
        /// view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, OwnedPersonaViewData resultViewData, object parentEntity, PersonaScenarioRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.SourcePersona != null)
                {
                    resultViewData.PersonaId = EntityService.GetEntityId(session, sourceEntity.SourcePersona);
                    resultViewData.PersonaIdentifier = sourceEntity.SourcePersona.Identifier;
                    resultViewData.PersonaName = sourceEntity.SourcePersona.Instance.Name;
                    if (sourceEntity.SourcePersona.Instance.StereoType != null)
                    {
                        resultViewData.PersonaStereoTypeId = EntityService.GetEntityId(session,
                            sourceEntity.SourcePersona.Instance.StereoType);
                        resultViewData.PersonaStereoTypeName = sourceEntity.SourcePersona.Instance.StereoType.Name;
                    }
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.PersonaScenarioId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                }
            }
        }
        protected override void CopyToEntity(RiaSession session, PersonaScenarioRshp targetEntity, OwnedPersonaViewData sourceViewData)
        {
            // Both references are overwritten from the ids on every call, so the view data decides
            // persona and scenario.
            targetEntity.SourcePersona = EntityService.QueryEntity<Persona>(session, sourceViewData.PersonaId);

            // Persona Scenario has changed
            targetEntity.Instance.ServerElement = EntityService.QueryEntity<EntityComponent.Entities.IElement>(session, sourceViewData.PersonaScenarioId);
            
            // Saved only after both references are set.
            session.SaveOrUpdate(targetEntity);

        }
        /// <summary>
        /// Example: if OwnerEntityId has the PersonaScenario type name, the relationship is created
        /// under the persona from PersonaId and targets that scenario. Any other owner falls back
        /// to the parent-based overload.
        /// </summary>
        protected override PersonaScenarioRshp CreateEntity(RiaSession session, object parentEntity, OwnedPersonaViewData sourceViewData)
        {
            PersonaScenarioRshp entity;
            if (sourceViewData.OwnerEntityId != null && sourceViewData.OwnerEntityId.EntityTypeId == typeof(PersonaScenario).FullName)
            {
                entity = CreateEntity(session, EntityService.QueryEntity<Persona>(session, sourceViewData.PersonaId));
                entity.TargetPersonaScenario = EntityService.QueryEntity<PersonaScenario>(session, sourceViewData.OwnerEntityId);
                // Copying the owner id is needed because CopyToEntity reads PersonaScenarioId, not
                // OwnerEntityId, when it sets ServerElement; with this line both point to the same
                // scenario.
                sourceViewData.PersonaScenarioId = sourceViewData.OwnerEntityId;
            }
            else
            {
                entity = CreateEntity(session, parentEntity);
            }
            // Defaults are set at creation: an empty name and the session's global stereotype for
            // the runtime type.
            entity.Name = string.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByType(entity.GetType());
            return entity;
        }

        /// <summary>
        /// Creates an unsaved relationship tied to its parent; returns null for a parent that is
        /// not a persona, an element or a domain entity wrapper.
        /// </summary>
        protected override PersonaScenarioRshp CreateEntity(RiaSession session, object parentEntity)
        {
            PersonaScenarioRshp newEntity = null;

            // Persona is tested before IElement, so a persona parent sets ParentPersona rather
            // than the instance's parent.
            if (parentEntity is Persona)
            {
                Persona owningPersona = (Persona) parentEntity;
                newEntity = new PersonaScenarioRshp(session);

                newEntity.ParentPersona = owningPersona;
            }
            else if (parentEntity is EntityComponent.Entities.IElement)
            {
                EntityComponent.Entities.IElement owningElement = (EntityComponent.Entities.IElement) parentEntity;
                newEntity = new PersonaScenarioRshp(session);

                newEntity.Instance.Parent = owningElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses on the wrapped instance.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
		#endregion
        
    }
}
