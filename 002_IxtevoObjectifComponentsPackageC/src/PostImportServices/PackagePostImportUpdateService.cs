/*
 * Re-checks the sort positions of packages after an import merge.
 * CanExecutePostSystemMergeOperation decides from the import type whether this step runs at all.
 * ExecutePostSystemMergeOperation takes the inserted and updated entity ids that denote packages,
 * loads those packages, and collects their distinct owners. The sort service then ensures and
 * corrects child positions under each owner that is the project or a position-sorted package.
 * Deleted entities play no part, and nothing happens when the session has no project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Sort;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageServices.PostImportServices
{
    public class PackagePostImportUpdateService : PostImportServiceBase
    {
        /// <summary>
        /// Entity ids are compared with this type name to pick out packages before any entity is
        /// queried.
        /// </summary>
        private static readonly string PackageTypeFullName = typeof(IPackage).FullName;

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Unknown imports never run, variant imports run only inside a project, project
            // imports run unless they are copies, and every other import type runs.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Unknown:
                    return false;
                case ImportType.Variant:
                    return importContextBase.Configuration.IsVariantInProject;
                case ImportType.Project:
                    return !importContextBase.Configuration.IsCopyOperation;
                default:
                    return true;
            }
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            // Both sequences are materialised once, so each is enumerated a single time.
            UpdatePackagePositions(session, updatedEntities.ToList(), insertedEntities.ToList());
        }

        private void UpdatePackagePositions(RiaSession session, List<EntityId> updatedEntities, List<EntityId> insertedEntities)
        {
            var project = session.GetProjectOrDefault();
            if (project == null)
            {
                return;
            }

            // Owners are de-duplicated so that a parent holding several changed packages is
            // verified once rather than once per package.
            var parentElementsOfPackages = GetModifiedPackages(session, insertedEntities).Union(GetModifiedPackages(session, updatedEntities)).Select(p => p.Owner).Distinct();

            foreach (var parentElement in parentElementsOfPackages)
            {
                // A project owner is always verified, whatever sort kind its packages use.
                if (parentElement is Project)
                {
                    VerifySortedPackages(session, parentElement);
                    continue;
                }

                var parentPackage = parentElement as IPackage;
                // A package owner is verified only when its PackageSortKind is Position; owners of
                // any other kind, or that are neither project nor package, are skipped.
                if (parentPackage != null && parentPackage.PackageSortKind == PackageSortKind.Position)
                {
                    VerifySortedPackages(session, parentElement);
                }
            }
        }

        private static void VerifySortedPackages(RiaSession session, IElement parent)
        {
            if (session == null) throw new ArgumentNullException("session");
            SortService.EnsureChildrenHavePositionsAndCorrectPositions(session, parent, null, true);
        }

        private static IList<IPackage> GetModifiedPackages(RiaSession session, List<EntityId> modifiedEntities)
        {
            if (session == null) throw new ArgumentNullException("session");

            var retVal = new List<IPackage>();
            if (modifiedEntities == null)
            {
                return retVal;
            }

            // The predicate drops null ids and ids of other entity types, and any id whose query
            // returns null is skipped.
            foreach (var entityId in modifiedEntities.Where(PackagePredicate))
            {
                var package = EntityService.QueryEntity<IPackage>(session, entityId);
                if (package == null)
                {
                    continue;
                }

                retVal.Add(package);
            }

            return retVal;
        }

        private static bool PackagePredicate(EntityId entityId)
        {
            return entityId != null && entityId.EntityTypeId == PackageTypeFullName;
        }
    }
}
