/*
 * Maps use case diagrams, and their revisions, to and from the view data shown as diagram nodes
 * under a package. Reads copy the name, the stereotype id, name and hierarchy, and an owner id
 * into the view data. Writes check the version, then push the name and stereotype back into the
 * entity and save it. CreateEntity builds a new diagram attached to whichever kind of parent it is
 * given. The static LoadExtendingEntities lists a package's or package revision's use case
 * diagrams as extra diagram entries for a package node.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Live diagrams are both read and written here, while revisions are only read, since no write
    /// override exists for UseCaseDiagramRevision.
    /// </summary>
    public class PackageNodeUseCaseDiagramViewDataService : EntityAndRevisionViewDataServiceBase<PackageNodeUseCaseDiagramViewData, UseCaseDiagram, UseCaseDiagramRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PackageNodeUseCaseDiagramViewData resultViewData,
                                               object parentEntity, UseCaseDiagram sourceEntity, Type entityType, int depth,
                                               IEnumerable<Filter> filter)
        {
            // The hierarchy is read from the diagram's own StereoType, while the id and name below
            // come from Instance.StereoType; the two are read separately and either may be null.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Package takes precedence over ParentAsPattern, so a diagram with both set
                // reports the package's id. With neither set, OwnerEntityId keeps whatever value
                // it already had.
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

        protected override void CopyToEntity(RiaSession session, UseCaseDiagram targetEntity,
                                             PackageNodeUseCaseDiagramViewData sourceViewData)
        {
            // The version check comes before any assignment, so a mismatch throws and leaves the
            // entity unchanged and unsaved.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is replaced on every save by a lookup on the view data's id, not only
            // when that id changed.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override UseCaseDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseDiagram entity = null;
            // Checks run in order, so a parent that is both an IPackage and an IElement is
            // attached as a package. A parent matching none of the branches yields null.
            if (parentEntity is IPackage)
            {
                IPackage parentPackage = (IPackage)parentEntity;
                entity                 = new UseCaseDiagram(session);
                entity.Package         = parentPackage;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern         = (Pattern)parentEntity;
                entity                  = new UseCaseDiagram(session);
                entity.ParentAsPattern  = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element        = (IElement)parentEntity;
                entity                  = new UseCaseDiagram(session);
                entity.Instance.Parent  = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Runs lazily, so nothing is queried until the result is enumerated, and the session must
        /// still be usable then. Only a PackageNodePackageViewData parent at the extension point
        /// AdditionalDiagrams gets entries, each paired with PackageNodeUseCaseDiagramViewData as
        /// the view data type to build it with. Any other input yields an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData"
                && extensionPointName == "AdditionalDiagrams" 
                && parentEntity is IPackage)
            {
                foreach (var item in GetItems(session, UseCaseEntityWrappersPackageExt.GetUseCaseDiagrams((IPackage)parentEntity, session), "UseCaseDiagrams", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(PackageNodeUseCaseDiagramViewData));
                }
            }
            // Same as the block above, but for package revisions. The two checks are independent,
            // so a parent implementing both interfaces would receive both lists.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData"
                && extensionPointName == "AdditionalDiagrams" 
                && parentEntity is IPackageRevision)
            {
                foreach (var item in GetItems(session, UseCaseEntityWrappersRevisionsPackageExt.GetUseCaseDiagrams((IPackageRevision)parentEntity, session), "UseCaseDiagrams", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(PackageNodeUseCaseDiagramViewData));
                }
            }
        }

        /// <summary>
        /// Mirrors the read side of CopyFromEntity but sets no owner id and does nothing at all
        /// when sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageNodeUseCaseDiagramViewData resultViewData, object parentEntity, UseCaseDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
