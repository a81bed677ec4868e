/*
 * Converts UseCaseReference entities into UseCaseReferenceViewData and back, and supplies them as
 * extra children of system package views. Reading copies the stereotype, the referenced use case's
 * id and name, and the owning package. Saving first looks in a parent package for a live reference
 * to the same use case and reuses it. Otherwise it creates one with an empty name and the global
 * UseCaseReference stereotype. CopyToEntity then sets the client package once, defaults a missing
 * stereotype id, and resolves use case and stereotype from the view data ids before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class UseCaseReferenceViewDataService: EntityViewDataServiceBase<UseCaseReferenceViewData, UseCaseReference>
    {
        /// <summary>
        /// Name in the view data is the referenced use case's name, not the reference's own Name,
        /// which creation sets to an empty string.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseReferenceViewData resultViewData, object parentEntity,
            UseCaseReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The hierarchy is read from StereoType, while the stereotype id and name below come
            // from Instance.StereoType.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.UseCase != null)
                {
                    resultViewData.UseCaseId = session.GetEntityId(sourceEntity.UseCase);
                    resultViewData.Name = sourceEntity.UseCase.Name;
                }
                if (sourceEntity.ParentPackage != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentPackage);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        /// <summary>
        /// Builds the bare entity through the parent-only overload, then sets an empty Name and the
        /// global stereotype registered for UseCaseReference.
        /// </summary>
        protected override UseCaseReference CreateEntity(RiaSession session, object parentEntity, UseCaseReferenceViewData sourceViewData)
        {
            UseCaseReference entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(UseCaseReference));
            return entity;
        }

        protected override void CopyToEntity(RiaSession session, UseCaseReference targetEntity,
            UseCaseReferenceViewData sourceViewData)
        {
            // OwnerEntityId is resolved as a package. ClientPackage is set only while it is still
            // empty, so a later save with another owner leaves it unchanged.
            IPackage clientPackage = session.QueryEntity<IPackage>(sourceViewData.OwnerEntityId);
            if (targetEntity.ClientPackage == null && clientPackage != null)
            {
                targetEntity.ClientPackage = clientPackage;
            }
            // A missing stereotype id is written back into the view data as the global
            // UseCaseReference stereotype's id. That id is resolved again when Instance.StereoType
            // is assigned below.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(UseCaseReference)));
            }

            // UseCase and the instance stereotype are overwritten from the view data ids on every
            // save.
            targetEntity.UseCase     = session.QueryEntity<IUseCase>(sourceViewData.UseCaseId);
            targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Only an IPackage parent is searched for an existing reference; any other parent gets a
        /// newly created entity.
        /// </summary>
        protected override UseCaseReference GetOrCreateEntity(RiaSession session, object parentEntity,
            UseCaseReferenceViewData sourceViewData, object parentViewDataContextEntity)
        {
            if (parentEntity is IPackage clientPackage)
            {
                // The use case is resolved before the search; with no use case, or no live match,
                // a new entity is created.
                IUseCase useCase = session.QueryEntity<IUseCase>(sourceViewData.UseCaseId);
                // Matches by use case Id and skips deleted references, and nothing matches when
                // UseCaseId resolves to no use case. Example: the package holds a deleted
                // reference to use case 7 and a live one to use case 9. View data for 9 reuses the
                // live reference, while view data for 7 creates a new one.
                UseCaseReference entity = clientPackage.GetUseCaseReferences(session)
                    .FirstOrDefault(ucRef => !ucRef.IsEntityDeleted && useCase != null && ucRef.UseCase != null && ucRef.UseCase.Id == useCase.Id);
                if (entity != null && !entity.IsEntityDeleted)
                {
                    return entity;
                }
            }
            return CreateEntity(session, parentEntity, sourceViewData);
        }

        /// <summary>
        /// Returns null for an unhandled parent kind. IDomainEntityWrapper parents are unwrapped
        /// and passed back through this method with their wrapped instance.
        /// </summary>
        protected override UseCaseReference CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseReference result = null;
            if (parentEntity is IPackage package)
            {
                IPackage clientPackage = package;
                result = new UseCaseReference(session);
                result.ParentPackage = clientPackage;
            }
            else if (parentEntity is IElement element)
            {
                IElement clientElement = element;
                result = new UseCaseReference(session);
                result.Instance.Parent = clientElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// Because this is an iterator, the checks run only when the result is enumerated. For any
        /// other view data type, extension point or non-package parent, the sequence is empty.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData"
                && extensionPointName == "AdditionalChildren"
                && parentEntity is IPackage)
            {
                // Each item GetItems returns for the package's child use case references is paired
                // with UseCaseReferenceViewData as the view data type to build for it.
                foreach (var result in GetItems(session, ((IPackage) parentEntity).GetChildUseCaseReferences(session), "ChildUseCaseReferences", filter))
                {
                    yield return new KeyValuePair<object, Type>(result, typeof(UseCaseReferenceViewData));
                }
            }
        }
    }
}
