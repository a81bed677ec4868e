/*
 * Maps Persona entities and their revisions to and from PersonaNodePersonaViewData through
 * overrides that the shared base class calls. Reading copies the name, photo, category and
 * stereotype, plus the id of the owning package or pattern. Writing checks the entity version,
 * queues an automatic revision when the name changes, then copies name, stereotype and category
 * back and saves through the session. CreateEntity attaches a new Persona to the parent it is
 * given, unwrapping domain wrappers first.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class PersonaNodePersonaViewDataService :
        EntityAndRevisionViewDataServiceBase<PersonaNodePersonaViewData, Persona,
            PersonaRevision>
    {
        protected override void CopyFromEntity(RiaSession session,
            PersonaNodePersonaViewData resultViewData, object parentEntity, Persona sourceEntity,
            System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null source means the view data describes a Persona not yet created, so only the
            // owner id, taken from the parent, is filled in.
            if (sourceEntity != null)
            {
                resultViewData.PersonaName = sourceEntity.Instance.Name;
                resultViewData.Photo = sourceEntity.Photo;
                resultViewData.Category = sourceEntity.Category;
                // When the instance has no stereotype, the stereotype fields keep whatever values
                // the view data already held.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The package takes precedence over the pattern as owner; when neither is set,
                // OwnerEntityId is left unchanged.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Persona targetEntity,
            PersonaNodePersonaViewData sourceViewData)
        {
            // Query-only view data returns before the version check, so it never raises a conflict
            // and nothing is written.
            if (sourceViewData.IsQueryOnly)
                return;
            // If the stored version differs from the one the client read, the save is refused
            // before any field is touched.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            // This comparison has to run before the name is overwritten below; the revision is
            // only queued here and is created when the transaction commits.
            if (targetEntity.Name != sourceViewData.PersonaName)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }

            targetEntity.Instance.Name = sourceViewData.PersonaName;
            targetEntity.Instance.StereoType =
                EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Category = sourceViewData.Category;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Persona CreateEntity(RiaSession session, object parentEntity)
        {
            Persona newEntity = null;
            // The checks run in order, so a parent that is both a package and an element gets the
            // Package link. A parent that matches none of the branches leaves the result null.
            if (parentEntity is IPackage)
            {
                var parentPackage = (IPackage)parentEntity;
                newEntity = new Persona(session)
                {
                    Package = parentPackage
                };
            }
            else if (parentEntity is Pattern)
            {
                var parentPattern = (Pattern)parentEntity;
                newEntity = new Persona(session)
                {
                    ParentAsPattern = parentPattern
                };
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                newEntity = new Persona(session)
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
            PersonaNodePersonaViewData resultViewData, object parentEntity, PersonaRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Revisions fill the same fields as CopyFromEntity except the owner id, which this
            // method never sets.
            if (sourceEntity != null)
            {
                resultViewData.PersonaName = sourceEntity.Instance.Name;
                resultViewData.Photo = sourceEntity.Photo;
                resultViewData.Category = sourceEntity.Category;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
