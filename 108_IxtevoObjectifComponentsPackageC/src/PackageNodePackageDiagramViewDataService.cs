/*
 * Converts package diagrams, and revisions of them, to and from a view data holding name,
 * stereotype and owner. CopyFromEntity reads the name, stereotype id, name and hierarchy, and an
 * owner chosen from package first and pattern second, or, for a new diagram, takes the owner from
 * the parent. CopyToEntity checks the version before writing the name and stereotype, then saves.
 * CreateEntity attaches a new diagram to a package, pattern or element and unwraps wrapper
 * parents.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageNodePackageDiagramViewDataService : EntityAndRevisionViewDataServiceBase<PackageNodePackageDiagramViewData, PackageDiagram, PackageDiagramRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PackageNodePackageDiagramViewData resultViewData, object parentEntity, PackageDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is computed through the GetStereoTypeHierarchy extension,
            // and only when both the diagram and its stereotype exist.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // The package takes precedence over the pattern; a diagram with neither leaves the
                // owner id unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }

            }
            else // new entity creation
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        protected override void CopyToEntity(RiaSession session, PackageDiagram targetEntity, PackageNodePackageDiagramViewData sourceViewData)
        {
            // This is an optimistic concurrency check, and it runs before any assignment, so a
            // stale edit changes nothing. For example, if the entity is at version 5 and the view
            // data carries 4, MultiUserException is thrown.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            targetEntity.Name  = sourceViewData.Name;
            // The stereotype is always replaced by the one resolved from the view data's id, and
            // the owner is never changed here.
            targetEntity.StereoType = EntityService.QueryEntity<EntityComponent.Entities.IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// Parent types are tested in order: IPackage, Pattern, IElement, then wrapper. A parent
        /// that passes more than one test takes the first matching branch. parentEntity must not be
        /// null, because it reaches GetType() after the is-tests fail.
        /// </summary>
        protected override PackageDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            PackageDiagram result = null;

            if (parentEntity is EntityComponent.Entities.IPackage)
            {
                EntityComponent.Entities.IPackage package = (EntityComponent.Entities.IPackage)parentEntity;
                result = new PackageDiagram(session);
                result.Package = package;
            }
            else if (parentEntity is EntityComponent.Entities.Pattern)
            {
                EntityComponent.Entities.Pattern pattern = (EntityComponent.Entities.Pattern)parentEntity;
                result = new PackageDiagram(session);
                result.ParentAsPattern = pattern;
            }

            else if (parentEntity is EntityComponent.Entities.IElement)
            {
                EntityComponent.Entities.IElement element = (EntityComponent.Entities.IElement)parentEntity;
                result = new PackageDiagram(session);
                result.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses; an instance matching none of the
                // branches yields null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }


        /// <summary>
        /// For a revision, only the name and stereotype are read. Unlike CopyFromEntity, no owner
        /// id is set, and a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageNodePackageDiagramViewData resultViewData, object parentEntity, PackageDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
