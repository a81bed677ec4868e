/*
 * Exposes a RepresentsLink through UseCaseRepresentsLinkViewData, which here carries only the id
 * of the owning diagram. Reading fills OwnerEntityId from the link's UseCaseDiagram, or from the
 * parent when no link exists yet. Writing copies no fields: it only checks the version and saves.
 * Entity creation matches the other link service: a diagram or element parent is attached
 * directly, and a wrapper is unwrapped and retried.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class UseCaseRepresentsLinkViewDataService :
        EntityAndRevisionViewDataServiceBase<UseCaseRepresentsLinkViewData, RepresentsLink,
            RepresentsLinkRevision>
    {
        protected override void CopyFromEntity(RiaSession session,
            UseCaseRepresentsLinkViewData resultViewData, object parentEntity, RepresentsLink sourceEntity,
            System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // When the link exists but has no diagram, OwnerEntityId is left unchanged; the parent
            // is consulted only when there is no link.
            if (sourceEntity != null)
            {
                if (sourceEntity.UseCaseDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, RepresentsLink targetEntity,
            UseCaseRepresentsLinkViewData sourceViewData)
        {
            // Even though no view data fields are copied, the version check still guards the save,
            // so a client holding a stale version gets a conflict exception.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            session.SaveOrUpdate(targetEntity);
        }

        protected override RepresentsLink CreateEntity(RiaSession session, object parentEntity)
        {
            RepresentsLink newEntity = null;
            // UseCaseDiagram is tested first. A parent that is neither type nor a wrapper leaves
            // the result null.
            if (parentEntity is UseCaseDiagram)
            {
                var parentDiagram = (UseCaseDiagram)parentEntity;
                newEntity = new RepresentsLink(session)
                {
                    UseCaseDiagram = parentDiagram
                };
            }
            else if (parentEntity is Entities.IElement)
            {
                var parentElement = (Entities.IElement)parentEntity;
                newEntity = new RepresentsLink(session)
                {
                    Instance =
                    {
                        Parent = parentElement
                    }
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }

        protected override void CopyFromEntityRevision(RiaSession session,
            UseCaseRepresentsLinkViewData resultViewData, object parentEntity,
            RepresentsLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
