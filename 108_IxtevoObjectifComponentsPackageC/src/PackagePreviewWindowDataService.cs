/*
 * Maps packages to preview-window view data and back. Reading, from a live package or a revision,
 * gathers the package's diagrams and its extension-supplied "AdditionalChildren", then converts
 * both through ViewDataServiceFactory with grandchild counts that are fetched only at depth 1.
 * Writing back copies no fields: it rejects a stale version and then saves the entity through the
 * session. CreateEntity builds a new package tied to its parent according to the parent's type,
 * and unwraps wrapper parents by calling itself again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackagePreviewWindowDataService : EntityAndRevisionViewDataServiceBase<PackagePreviewWindowData, IPackage, IPackageRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PackagePreviewWindowData resultViewData, object parentEntity,
            IPackage sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);
            #region Work begins here

            IEnumerable<PackageDiagram> currentPackageDiagrams = new List<PackageDiagram>();
            if (sourceEntity != null)
            {
                // Diagrams are obtained by a method that takes the session, not by a property, and
                // are then narrowed by GetItems with the filter.
                currentPackageDiagrams = GetItems(session, sourceEntity.GetPackageDiagrams(session), "PackageDiagrams", filter);
            }
            #region Collection attribute building
            // Each pair holds an extending entity object and its type; the factory later turns the
            // pairs into ViewData items.
            IEnumerable<KeyValuePair<Object, Type>> currentAdditionalChildren = new List<KeyValuePair<Object, Type>>();
            if (sourceEntity != null)
            {
                // The key "AdditionalChildren" together with PackagePreviewWindowData as the type
                // argument selects which extending entities are loaded.
                currentAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<PackagePreviewWindowData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            #endregion
            #endregion
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                #region Resultdata attribute copying
                resultViewData.SimplePackageDiagrams = ViewDataServiceFactory.QueryViewDataCollection<PackageDiagramSimpleViewData>(session, currentPackageDiagrams, depth, filter, grandChildCounts);

                // The base ViewData type is requested because the pairs can carry entities of
                // differing types.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, currentAdditionalChildren, depth, filter, grandChildCounts);
                #endregion

                #region Resultdata reference copying
                // Only the package's Owner is consulted; if it is null, no owner id is set.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                #endregion
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Nothing from sourceViewData is copied onto the entity; the view data serves only as a
        /// version check before saving.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IPackage targetEntity, PackagePreviewWindowData sourceViewData)
        {
            #region Do some exception checks
            // Optimistic concurrency check: if the stored entity is at version 5 but the view data
            // was loaded at version 4, a MultiUserException is thrown and the save below never
            // runs.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            #endregion
            #region Do Persist
            session.SaveOrUpdate(targetEntity);
            #endregion
        }

        /// <summary>
        /// The type checks run in order, so a parent matching several types takes the first
        /// matching branch; a non-null parent matching none of them returns null.
        /// </summary>
        protected override IPackage CreateEntity(RiaSession session, object parentEntity)
        {
            IPackage entity = null;
            if (parentEntity is IPackage)
            {
                var parentAsPackage = (IPackage)parentEntity;
                entity = new IPackage { ParentAsPackage = parentAsPackage};
            }
            else if (parentEntity is Organization)
            {
                var parentAsOrganization = (Organization)parentEntity;
                entity = new IPackage { ParentAsOrganization = parentAsOrganization};
            }
            else if (parentEntity is Pattern)
            {
                var parentAsPattern = (Pattern)parentEntity;
                entity = new IPackage { ParentAsPattern = parentAsPattern};
            }
            else if (parentEntity is Project)
            {
                var parentAsProject = (Project)parentEntity;
                entity = new IPackage { ParentAsProject = parentAsProject};
            }
            else if (parentEntity is IElement)
            {
                // An element parent gets no parent property; instead the new package is added to
                // the element's owned elements.
                var owner = (IElement)parentEntity;
                entity = new IPackage();
                owner.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes back through the same checks, so a wrapper around a
                // Project gives the same result as passing the Project itself.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        /// <summary>
        /// Same reading steps as CopyFromEntity for a package revision, but no owner id is written,
        /// so a null sourceEntity leaves resultViewData unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackagePreviewWindowData resultViewData, object parentEntity,
            IPackageRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);
            #region Work begins here

            IEnumerable<PackageDiagramRevision> currentPackageDiagrams = new List<PackageDiagramRevision>();
            if (sourceEntity != null)
            {
                currentPackageDiagrams = GetItems(session, sourceEntity.GetPackageDiagrams(session), "PackageDiagrams", filter);
            }
            #region Collection attribute building
            IEnumerable<KeyValuePair<Object, Type>> currentAdditionalChildren = new List<KeyValuePair<Object, Type>>();
            if (sourceEntity != null)
            {
                currentAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<PackagePreviewWindowData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            #endregion
            #endregion
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As in the live path, counts are fetched only at depth 1 and are otherwise null
                // for both factory calls.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                #region Resultdata attribute copying
                resultViewData.SimplePackageDiagrams = ViewDataServiceFactory.QueryViewDataCollection<PackageDiagramSimpleViewData>(session, currentPackageDiagrams, depth, filter, grandChildCounts);

                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, currentAdditionalChildren, depth, filter, grandChildCounts);
                #endregion
            }
        }
    }
}
