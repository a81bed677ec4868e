/*
 * Maps an Import entity, or a stored ImportRevision, to and from
 * PackageImportLinkSingleSemanticViewData by overriding the hooks of
 * EntityAndRevisionViewDataServiceBase. Reading copies name, kind, stereotype and the ids of the
 * exported, importing and owning entities. When there is no entity, the view data is seeded with
 * the global "Import" stereotype and takes the parent as its owner. Writing resolves the two
 * package ids back to entities and saves through the session. New entities are attached to an
 * IElement parent, after any IDomainEntityWrapper is unwrapped, and are stamped with the same
 * "Import" stereotype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageImportLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<PackageImportLinkSingleSemanticViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.Import, ImportRevision>
    {
        /// <summary>
        /// Copies given source entity to target view data.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PackageImportLinkSingleSemanticViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Import sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source entity the view data describes a new import, so it gets the global
            // stereotype found by the name "Import", the same one CreateEntity assigns.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("Import"));
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Kind = sourceEntity.Kind;

                // Each reference is optional; a null reference leaves the matching id or name on
                // the view data at whatever value it already had.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.ExportedPackage != null)
                {
                    resultViewData.ExportedPackageId = EntityService.GetEntityId(session, sourceEntity.ExportedPackage);
                }
                if (sourceEntity.PackageImportingPackage != null)
                {
                    resultViewData.PackageImportingPackageId = EntityService.GetEntityId(session, sourceEntity.PackageImportingPackage);
                }

                // OwnerEntityId comes from the entity's Owner when there is an entity, or from
                // parentEntity in the else branch when there is none; if both are null it is not
                // set.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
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

        ///<summary>
        /// Copies data from view data back to given target entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Import targetEntity, PackageImportLinkSingleSemanticViewData sourceViewData)
        {
            if (sourceViewData.IsQueryOnly)
            {
                // We should actually never try to save a query only viewdata object...
                return;
            }

            // Only name, kind and the two package links are written back; the stereotype and owner
            // held in the view data are not copied here, and QueryEntity turns each package id
            // into the IPackage it names.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Kind = sourceViewData.Kind;
            targetEntity.ExportedPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.ExportedPackageId);
            targetEntity.PackageImportingPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.PackageImportingPackageId);

            // Persisting comes last, after every field is set, so the session stores the entity in
            // its final state.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the entity through the parent-only overload, then stamps the global "Import"
        /// stereotype on it.
        /// </summary>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Import CreateEntity(RiaSession session, object parentEntity, PackageImportLinkSingleSemanticViewData sourceViewData)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity = CreateEntity(session, parentEntity);
            entity.StereoType = session.GetGlobalStereoTypeByName("Import");
            return entity;
        }

        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Import CreateEntity(RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Import newEntity = null;
            // An IElement parent becomes the new import's Parent directly. A wrapper is unwrapped
            // with GetInstance and passed back through this same method, so a wrapper around an
            // IElement ends in this first branch on the second call. Any other type reaches
            // Debug.Fail and newEntity stays null.
            if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                newEntity = new Ixtevo.Objectif.Components.EntityComponent.Entities.Import();
                newEntity.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            else
            {
                Debug.Fail("Unexpected parentEntity type");
            }
            return newEntity;
        }

        /// <summary>
        /// Reads a stored revision the same way CopyFromEntity reads a live entity, but it sets no
        /// owner and has no branch for a missing source, so a null revision leaves resultViewData
        /// as it was.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageImportLinkSingleSemanticViewData resultViewData, object parentEntity, ImportRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Kind = sourceEntity.Kind;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.ExportedPackage != null)
                {
                    resultViewData.ExportedPackageId = EntityService.GetEntityId(session, sourceEntity.ExportedPackage);
                }
                if (sourceEntity.PackageImportingPackage != null)
                {
                    resultViewData.PackageImportingPackageId = EntityService.GetEntityId(session, sourceEntity.PackageImportingPackage);
                }
            }
        }
    }
}
