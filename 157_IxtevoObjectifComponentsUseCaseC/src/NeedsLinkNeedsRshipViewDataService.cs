/*
 * Converts between RepresentsRship entities (and their revisions) and
 * RepresentsLinkRepresentsRshipViewData for the base view-data service. CopyFromEntity and
 * CopyFromEntityRevision read entity fields into the view data and turn related entities into ids
 * through EntityService. CopyToEntity goes the other way: it resolves those ids back into entities
 * and saves through the session. CreateEntity builds a new relationship under a Persona or element
 * parent, unwrapping entity wrappers first. When no entity or stereotype id exists yet, both the
 * read and write paths fall back to the global stereotype named "NeedsRship".
 */
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class NeedsLinkNeedsRshipViewDataService : EntityAndRevisionViewDataServiceBase<NeedsLinkNeedsRshipViewData, NeedsRship, NeedsRshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session, NeedsLinkNeedsRshipViewData resultViewData, object parentEntity, NeedsRship sourceEntity, System.Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // A null source means the view data describes a relationship not yet created. It gets
            // the default global stereotype id here, and the owner id is taken from the parent
            // further down.
            if (sourceEntity == null)
            {
                // create
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("NeedsRship"));
            }

            // Map the transient values.
            if (sourceEntity != null)
            {
                // Each related entity is optional. When one is null, the matching id on the view
                // data is left as it was rather than cleared.
                resultViewData.NeedsRshipName = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                }
                if (sourceEntity.Persona != null)
                {
                    resultViewData.PersonaId = EntityService.GetEntityId(session, sourceEntity.Persona);
                }
                if (sourceEntity.ParentPersona != null)
                {
                    // The owner is the persona the relationship sits under, which CreateEntity
                    // assigns through ParentPersona.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPersona);
                }
            }
            else
            {
                // For a new relationship the owner id comes from the parent passed in. With no
                // parent, OwnerEntityId stays unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, NeedsRship targetEntity, NeedsLinkNeedsRshipViewData sourceViewData)
        {
            // Query-only view data must leave the entity unchanged, so nothing is assigned or
            // saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // The default stereotype id is written back onto the view data itself before it is
            // resolved below. This way a missing id still yields the global NeedsRship stereotype.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("NeedsRship"));
            }

            // ParentPersona and Instance.Parent are not written here; in this class they are set
            // only in CreateEntity.
            targetEntity.Instance.Name = sourceViewData.NeedsRshipName;
            targetEntity.Persona = EntityService.QueryEntity<Persona>(session, sourceViewData.PersonaId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<Entities.IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.ServerElement = EntityService.QueryEntity<Entities.IElement>(session, sourceViewData.RequirementId);
            // The entity is persisted through the session only after every field above has been
            // assigned.
            session.SaveOrUpdate(targetEntity);
        }

        protected override NeedsRship CreateEntity(RiaSession session, object parentEntity)
        {
            NeedsRship entity = null;
            // A Persona parent becomes ParentPersona, which CopyFromEntity later reports as
            // OwnerEntityId. An element parent is stored as Instance.Parent instead.
            if (parentEntity is Persona)
            {
                Persona parentActor = (Persona)parentEntity;
                entity = new NeedsRship(session);
                entity.ParentPersona = parentActor;
            }
            else if (parentEntity is Entities.IElement)
            {
                Entities.IElement parentElement = (Entities.IElement)parentEntity;
                entity = new NeedsRship(session);
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method runs again on its inner instance. For
                // example, a wrapper around a Persona comes back with ParentPersona set to that
                // Persona. Any other parent type returns null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        protected override void CopyFromEntityRevision(
              RiaSession session,
              NeedsLinkNeedsRshipViewData resultViewData,
              object parentEntity,
              NeedsRshipRevision sourceEntity,
              int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // Follows the same field mapping as CopyFromEntity but reads from a revision. There is
            // no create default here, and OwnerEntityId is not set.
            if (sourceEntity != null)
            {
                resultViewData.NeedsRshipName = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                }
                if (sourceEntity.Persona != null)
                {
                    resultViewData.PersonaId = EntityService.GetEntityId(session, sourceEntity.Persona);
                }
            }
        }
    }
}
