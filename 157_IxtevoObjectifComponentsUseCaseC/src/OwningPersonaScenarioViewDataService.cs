/*
 * Maps persona-to-scenario relationships (PersonaScenarioRshp) and their revisions into
 * OwningPersonaScenarioViewData, and writes edited view data back. Reading copies the target
 * scenario's id, name and stereotype plus the parent persona id. When there is no entity, only the
 * owner id is taken from the parent passed in. Writing fills defaults on the entity, stores the
 * previous parent as SourcePersona, re-resolves parent and target from the view data ids, and then
 * saves. CreateEntity builds a new relationship under a Persona or IElement parent, unwrapping
 * IDomainEntityWrapper parents first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class OwningPersonaScenarioViewDataService: EntityAndRevisionViewDataServiceBase<OwningPersonaScenarioViewData, PersonaScenarioRshp, PersonaScenarioRshpRevision>
    {
        /// <summary>
        /// With a null sourceEntity only OwnerEntityId is filled, from parentEntity; every other
        /// field keeps whatever value the view data already had.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, OwningPersonaScenarioViewData resultViewData, object parentEntity,
            PersonaScenarioRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.TargetPersonaScenario != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.TargetPersonaScenario.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                if (sourceEntity.TargetPersonaScenario != null)
                {
                    resultViewData.PersonaScenarioId = session.GetEntityId(sourceEntity.TargetPersonaScenario);
                    resultViewData.PersonaScenarioName = sourceEntity.TargetPersonaScenario.Instance.Name;
                    // The stereotype id and name stay unset when the scenario instance has no
                    // stereotype, while the scenario id and name are still copied.
                    if (sourceEntity.TargetPersonaScenario.Instance.StereoType != null)
                    {
                        resultViewData.PersonaScenarioStereoTypeId = session.GetEntityId(sourceEntity.TargetPersonaScenario.Instance.StereoType);
                        resultViewData.PersonaScenarioStereoTypeName = sourceEntity.TargetPersonaScenario.Instance.StereoType.Name;
                    }
                }
                if (sourceEntity.ParentPersona != null)
                {
                    resultViewData.PersonaId = session.GetEntityId(sourceEntity.ParentPersona);
                }
                // OwnerEntityId and PersonaId both come from ParentPersona, so for an existing
                // relationship they carry the same id.
                if (sourceEntity.ParentPersona != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentPersona);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        /// <summary>
        /// Revisions fill the same scenario and persona fields as CopyFromEntity but set neither
        /// StereoTypeHierarchy nor OwnerEntityId, and a null revision leaves the view data
        /// untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, OwningPersonaScenarioViewData resultViewData,
            object parentEntity, PersonaScenarioRshpRevision sourceEntity, int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.TargetPersonaScenario != null)
                {
                    resultViewData.PersonaScenarioId = session.GetEntityId(sourceEntity.TargetPersonaScenario);
                    resultViewData.PersonaScenarioName = sourceEntity.TargetPersonaScenario.Instance.Name;
                    if (sourceEntity.TargetPersonaScenario.Instance.StereoType != null)
                    {
                        resultViewData.PersonaScenarioStereoTypeId = session.GetEntityId(sourceEntity.TargetPersonaScenario.Instance.StereoType);
                        resultViewData.PersonaScenarioStereoTypeName = sourceEntity.TargetPersonaScenario.Instance.StereoType.Name;
                    }
                }
                if (sourceEntity.ParentPersona != null)
                {
                    resultViewData.PersonaId = session.GetEntityId(sourceEntity.ParentPersona);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, PersonaScenarioRshp targetEntity,
            OwningPersonaScenarioViewData sourceViewData)
        {
            // This must run before SourcePersona is filled below, because that step makes
            // SourcePersona non-null. When the view data names no persona and the entity has no
            // recorded SourcePersona, PersonaId is taken from the current parent. The later
            // ParentPersona lookup then gets that parent's id instead of null.
            if (targetEntity.SourcePersona == null && sourceViewData.PersonaId == null)
            {
                sourceViewData.PersonaId = session.GetEntityId(targetEntity.ParentPersona);
            }
            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());
            }
            // SourcePersona is captured before ParentPersona is reassigned and is never
            // overwritten once set, so it keeps the first parent this method saw on the entity.
            if (targetEntity.SourcePersona == null)
            {
                targetEntity.SourcePersona = targetEntity.ParentPersona;
            }
            // Parent and target are re-resolved from the view data ids on every save, so a changed
            // PersonaId moves the relationship to another persona.
            targetEntity.ParentPersona = session.QueryEntity<Persona>(sourceViewData.PersonaId);
            targetEntity.TargetPersonaScenario = session.QueryEntity<PersonaScenario>(sourceViewData.PersonaScenarioId);

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when parentEntity is none of the handled kinds, including a wrapper whose
        /// instance is neither a Persona nor an IElement.
        /// </summary>
        protected override PersonaScenarioRshp CreateEntity(RiaSession session, object parentEntity)
        {
            PersonaScenarioRshp result = null;
            if (parentEntity is Persona persona)
            {
                result = new PersonaScenarioRshp(session);
                result.ParentPersona = persona;
            }
            else if (parentEntity is IElement element)
            {
                result = new PersonaScenarioRshp(session);
                result.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and the method recurses on the wrapped instance; for
                // example, a wrapper around a Persona yields a relationship whose ParentPersona is
                // that Persona.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
