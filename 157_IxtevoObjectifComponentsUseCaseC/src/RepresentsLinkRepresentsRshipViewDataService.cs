/*
 * Converts between RepresentsRship entities (and their revisions) and
 * RepresentsLinkRepresentsRshipViewData for the base view-data service. Both read methods copy the
 * name, stereotype, actor and persona into the view data as ids obtained from EntityService.
 * CopyToEntity resolves those ids back into entities and saves the relationship through the
 * session. CreateEntity attaches a new relationship to an actor or element parent, unwrapping
 * entity wrappers first. When no entity or stereotype id exists yet, both the read and write paths
 * fall back to the global stereotype named "RepresentsRship".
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
    public class RepresentsLinkRepresentsRshipViewDataService : EntityAndRevisionViewDataServiceBase<RepresentsLinkRepresentsRshipViewData, RepresentsRship, RepresentsRshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RepresentsLinkRepresentsRshipViewData resultViewData, object parentEntity, RepresentsRship sourceEntity, System.Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // No source entity means a relationship is about to be created. It is given the
            // default global stereotype id here, and its owner id comes from the parent further
            // down.
            if (sourceEntity == null)
            {
                // create
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("RepresentsRship"));
            }

            //Map the transient values
            if (sourceEntity != null)
            {
                resultViewData.RepresentsRshipName = sourceEntity.Instance.Name;
                // Each link is copied only when present, so a null actor, stereotype or persona
                // leaves the existing view-data value in place.
                if (sourceEntity.Actor != null)
                {
                    resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Persona != null)
                {
                    resultViewData.PersonaId = EntityService.GetEntityId(session, sourceEntity.Persona);
                }
                if (sourceEntity.ParentActor != null)
                {
                    // The owner is the actor the relationship sits under, the same ParentActor
                    // that CreateEntity sets for an actor parent.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActor);
                }
            }
            else
            {
                // For a new relationship the parent passed in supplies the owner id. When that
                // parent is null, OwnerEntityId is not set.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, RepresentsRship targetEntity, RepresentsLinkRepresentsRshipViewData sourceViewData)
        {
            // Query-only view data must leave the entity untouched, so the method returns before
            // any assignment or save.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // The default stereotype id is stored on the view data before the lookup below. A view
            // data without a stereotype id therefore ends up with the global RepresentsRship
            // stereotype.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("RepresentsRship"));
            }

            // ParentActor and Instance.Parent are not written here; in this class only
            // CreateEntity assigns them.
            targetEntity.Instance.Name = sourceViewData.RepresentsRshipName;
            targetEntity.Persona = EntityService.QueryEntity<Persona>(session, sourceViewData.PersonaId);
            targetEntity.Actor = EntityService.QueryEntity<Entities.IActor>(session, sourceViewData.ActorId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<Entities.IStereoType>(session, sourceViewData.StereoTypeId);
            // The relationship is saved through the session once the name and all three links have
            // been assigned.
            session.SaveOrUpdate(targetEntity);
        }

        protected override RepresentsRship CreateEntity(RiaSession session, object parentEntity)
        {
            RepresentsRship entity = null;
            // An actor parent becomes ParentActor, which CopyFromEntity later returns as
            // OwnerEntityId. An element parent is stored as Instance.Parent instead.
            if (parentEntity is Entities.IActor)
            {
                Entities.IActor parentActor = (Entities.IActor)parentEntity;
                entity = new RepresentsRship(session);
                entity.ParentActor = parentActor;
            }
            else if (parentEntity is Entities.IElement)
            {
                Entities.IElement parentElement = (Entities.IElement)parentEntity;
                entity = new RepresentsRship(session);
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method runs again on the wrapped instance. For
                // example, a wrapper holding an IActor comes back with ParentActor set to that
                // actor. Any other parent type returns null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        protected override void CopyFromEntityRevision(
              RiaSession session,
              RepresentsLinkRepresentsRshipViewData resultViewData,
              object parentEntity,
              RepresentsRshipRevision sourceEntity,
              int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // Uses the same mapping as CopyFromEntity but reads from a stored revision. It has no
            // default stereotype for a null source, and it does not set OwnerEntityId.
            if (sourceEntity != null)
            {
                resultViewData.RepresentsRshipName = sourceEntity.Instance.Name;

                if (sourceEntity.Actor != null)
                {
                    resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if(sourceEntity.Persona != null)
                {
                    resultViewData.PersonaId = EntityService.GetEntityId(session, sourceEntity.Persona);
                }
            }
        }
    }
}
