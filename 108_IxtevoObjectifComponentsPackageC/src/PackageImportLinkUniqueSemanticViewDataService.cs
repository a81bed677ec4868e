/*
 * Maps an Import entity, or an ImportRevision, to and from
 * PackageImportLinkUniqueSemanticViewData, the view data type the unique-part mapping nests for
 * its linked import. Reading copies name, kind, stereotype, the exported and importing package ids
 * and the owner, and falls back to the parent as owner when there is no entity. Writing first
 * fills a missing stereotype and name on the view data, then sets name, stereotype, kind and both
 * package links on the entity and saves it. CreateEntity attaches a new Import to an IElement
 * parent, after unwrapping an IDomainEntityWrapper.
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
    public class PackageImportLinkUniqueSemanticViewDataService : EntityAndRevisionViewDataServiceBase<PackageImportLinkUniqueSemanticViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.Import, ImportRevision>
    {

        /// <summary>
        /// Copies given source entity to target view data.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PackageImportLinkUniqueSemanticViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Import sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Unlike the single-link mapping, an empty source sets no default stereotype here;
            // only the owner is seeded, and only from parentEntity.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Kind = sourceEntity.Kind;

                // A null reference leaves the matching id and name fields untouched.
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
        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Import targetEntity, PackageImportLinkUniqueSemanticViewData sourceViewData)
        {
            // The defaults are written into the view data itself before copying, so the caller's
            // object also ends up with the stereotype id and an empty name. A missing stereotype
            // falls back to the global stereotype registered for the Import type, and a null name
            // becomes "".
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Import)));
            }

            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }

            targetEntity.Name = sourceViewData.Name;
            // Unlike Name and Kind, the stereotype is resolved from its id, which the check above
            // has made non-null.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId); ;
            targetEntity.Kind = sourceViewData.Kind;

            // The package links are resolved from their ids on every write, replacing whatever
            // links the entity held before.
            targetEntity.ExportedPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.ExportedPackageId);
            targetEntity.PackageImportingPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.PackageImportingPackageId);

            // The entity is saved only after every field has been set.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// An IElement parent becomes the Parent directly; a wrapper is unwrapped and passed back
        /// through this method; any other type reaches Debug.Fail and returns null. No stereotype
        /// is set here, and CopyToEntity supplies a default when the view data has none.
        /// </summary>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Import CreateEntity(RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Import newEntity = null;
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
        /// Reads a revision like CopyFromEntity does, but it sets no owner and has no empty-source
        /// branch, so a null revision leaves resultViewData unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageImportLinkUniqueSemanticViewData resultViewData, object parentEntity, ImportRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
