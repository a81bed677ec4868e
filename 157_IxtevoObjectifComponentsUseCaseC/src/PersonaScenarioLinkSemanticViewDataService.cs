/*
 * Maps persona-to-persona-scenario relationship entities, and their revisions, to and from
 * PersonaScenarioLinkSemanticViewData for the entity-and-revision view data service base. Reading
 * copies the name, stereotype and endpoint identifiers out through EntityService.GetEntityId.
 * Writing resolves those identifiers back into entities with EntityService.QueryEntity and then
 * saves. CreateEntity builds a new relationship under a Persona, a generic element or an unwrapped
 * domain wrapper, so that CopyToEntity has a target to fill.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;
using System;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.UseCaseComponent;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class PersonaScenarioLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<PersonaScenarioLinkSemanticViewData, PersonaScenarioRshp, PersonaScenarioRshpRevision>
    {
        /// <summary>
        /// Each reference id is set only when its entity exists, so a missing endpoint or
        /// stereotype leaves that view data field as it was.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PersonaScenarioLinkSemanticViewData resultViewData, Object parentEntity, PersonaScenarioRshp sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.SourcePersona != null)
                {
                    resultViewData.SourcePersonaId = EntityService.GetEntityId(session, sourceEntity.SourcePersona);
                }
                if (sourceEntity.TargetPersonaScenario != null)
                {
                    resultViewData.TargetPersonaScenarioId = EntityService.GetEntityId(session, sourceEntity.TargetPersonaScenario);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // A relationship owned by a persona reports that persona as its owner;
                // relationships without a ParentPersona get no owner id here.
                if (sourceEntity.ParentPersona != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPersona);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, as when the view data describes an item not yet created,
                // only the owner id is filled, taken from the supplied parent.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Sets the name, both endpoints and the stereotype from the view data, then persists the
        /// entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, PersonaScenarioRshp targetEntity, PersonaScenarioLinkSemanticViewData sourceViewData)
        {
            // Query-only view data changes nothing and is not saved.
            if (sourceViewData.IsQueryOnly == true)
            {
                return;//During a query the other parameters shouldn't be tampered with
            }
            // The fallback id is written back into the incoming view data, so the QueryEntity call
            // below resolves it and the caller's object keeps it afterwards.
            if (sourceViewData.StereoTypeId == null)
            {
                //Implicit determination of stereotype
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("PersonaScenarioRshp"));
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            // Each endpoint is replaced with whatever QueryEntity returns for the id, so the
            // entity mirrors the view data rather than keeping earlier links.
            targetEntity.SourcePersona = EntityService.QueryEntity<Persona>(session, sourceViewData.SourcePersonaId);
            targetEntity.TargetPersonaScenario = EntityService.QueryEntity<PersonaScenario>(session, sourceViewData.TargetPersonaScenarioId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // Saving comes last so that the name, endpoints and stereotype are all assigned before
            // persistence.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent matches no branch, leaving the base class to deal with a
        /// missing entity.
        /// </summary>
        protected override PersonaScenarioRshp CreateEntity(RiaSession session, Object parentEntity)
        {
            PersonaScenarioRshp result = null;
            // The Persona test runs before the IElement test, so a parent matching both gets
            // ParentPersona and not Instance.Parent.
            if (parentEntity is Persona parentEntityAsPersona)
            {
                result = new PersonaScenarioRshp(session);
                result.ParentPersona = parentEntityAsPersona;
            }
            else if (parentEntity is IElement parentEntityAsElement)
            {
                result = new PersonaScenarioRshp(session);
                result.Instance.Parent = parentEntityAsElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and this method runs again on the inner instance, which
                // then goes through the same type checks.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// Revisions get the same name, endpoint and stereotype mapping as live entities, but no
        /// owner id is set.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PersonaScenarioLinkSemanticViewData resultViewData, Object parentEntity, PersonaScenarioRshpRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.SourcePersona != null)
                {
                    resultViewData.SourcePersonaId = EntityService.GetEntityId(session, sourceEntity.SourcePersona);
                }
                if (sourceEntity.TargetPersonaScenario != null)
                {
                    resultViewData.TargetPersonaScenarioId = EntityService.GetEntityId(session, sourceEntity.TargetPersonaScenario);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
