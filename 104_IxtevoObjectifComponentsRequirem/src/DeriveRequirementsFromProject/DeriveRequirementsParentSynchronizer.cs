/*
 * Makes sure the target project holds a package or directory for each source container, creating
 * missing ones from the top of the source hierarchy down. Each entry point walks up the source
 * parent chain recursively. A source id already in the shared import cache ends the walk with a
 * session load. Otherwise the target parent is resolved first, and then a same-named child of it
 * is reused or a new one is saved. Every result is written back to the cache, so later calls for
 * that element or its descendants stop there. Packages end at the project, while directories sit
 * under a directory or a package.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Sort;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal class DeriveRequirementsParentSynchronizer : DeriveRequirementsElementSynchronizer
    {
        public DeriveRequirementsParentSynchronizer(
            RiaSession session,
            Project sourceProject,
            Project targetProject,
            DeriveRequirementsImportCache cache,
            DeriveRequirementsStereoTypeSynchronizer stereotypeSynchronizer)
            : base(session, sourceProject, targetProject, cache, stereotypeSynchronizer)
        { }

        /// <summary>
        /// The resolved package is discarded; what callers rely on is the source-to-target id that
        /// ends up in the cache.
        /// </summary>
        public void EnsureTargetExists(IPackage sourcePackage)
        {
            CreateOrUpdateTargetPackage(sourcePackage);
        }

        public void EnsureTargetExists(DirectoryProduct sourceDirectory)
        {
            CreateOrUpdateTargetDirectory(sourceDirectory);
        }

        /// <summary>
        /// Tries the cache, then the parent package, then the parent project. Example: source
        /// project &gt; P1 &gt; P2, nothing cached: P2 recurses to P1, P1 is created under the
        /// target project and cached, then P2 is created under target P1 and cached.
        /// </summary>
        private IPackage CreateOrUpdateTargetPackage(IPackage sourcePackage)
        {
            long targetPackageId;
            if (_cache.TryGetTargetPackageId(sourcePackage.Id, out targetPackageId))
            {
                var targetPackage = EntityService.QueryEntity<IPackage>(_session, targetPackageId);
                return targetPackage;
            }

            if (sourcePackage.ParentAsPackage != null)
            {
                var targetParentPackage = CreateOrUpdateTargetPackage(sourcePackage.ParentAsPackage);
                return CreatePackage(sourcePackage, targetParentPackage.Packages, targetParentPackage);
            }

            if (sourcePackage.ParentAsProject != null)
            {
                return CreatePackage(sourcePackage, _targetProject.Packages, _targetProject);
            }

            // Reached only for a package with neither a parent package nor a project parent.
            throw new Exception("Target package for source package " + sourcePackage.Name + " could not be updated or created");
        }

        /// <summary>
        /// A parent directory is checked before a parent package, so nested directories recurse
        /// through directories until one hangs under a package, which then resolves through
        /// CreateOrUpdateTargetPackage.
        /// </summary>
        private DirectoryProduct CreateOrUpdateTargetDirectory(DirectoryProduct sourceDirectory)
        {
            long targetDirectoryId;
            if (_cache.TryGetTargetDirectoryId(sourceDirectory.Id, out targetDirectoryId))
            {
                return EntityService.QueryEntity<DirectoryProduct>(_session, targetDirectoryId);
            }

            if (sourceDirectory.ParentDirectoryProduct != null)
            {
                var targetParentPackage = CreateOrUpdateTargetDirectory(sourceDirectory.ParentDirectoryProduct);
                return CreateDirectory(sourceDirectory, targetParentPackage.SubDirectoryProducts, targetParentPackage);
            }

            if (sourceDirectory.ParentAsPackage != null)
            {
                var targetParentPackage = CreateOrUpdateTargetPackage(sourceDirectory.ParentAsPackage);
                return CreateDirectory(sourceDirectory, targetParentPackage.DirectoryProducts, targetParentPackage);
            }

            throw new Exception("Target directory for source directory " + sourceDirectory.Name + " could not be updated or created");
        }

        private IPackage CreatePackage(IPackage sourcePackage, IList<IPackage> existingPackages, IElement owner)
        {
            // Matching is by Name only and takes the first hit. A reused package keeps its own
            // stereotype, technical name and properties.
            var targetPackage = existingPackages.FirstOrDefault(d => d.Name == sourcePackage.Name);
            if (targetPackage == null)
            {
                var targetStereotype = _stereotypeSynchronizer.GetTargetStereoType(sourcePackage.StereoType);
                // Creation rights are checked against the target owner and the mapped stereotype
                // before anything is saved.
                AssertRightsToCreateElement(owner, targetStereotype);

                targetPackage = new IPackage
                {
                    Name = sourcePackage.Name,
                    TechnicalName = sourcePackage.TechnicalName,
                    StereoType = targetStereotype,
                    Owner = owner
                };
                // Saved before its user-defined properties are copied from the source.
                _session.SaveOrUpdate(targetPackage);
                UpdateUserDefinedProperties(sourcePackage, targetPackage, null);
            }

            // Runs for reused and new packages alike, so position-sorted owners and project roots
            // get positions for their children.
            if (owner is IPackage ownerPackage && ownerPackage.PackageSortKind == PackageSortKind.Position)
            {
                SortService.EnsureChildrenHavePositions(ownerPackage, typeof(DirectoryProduct).FullName);
            }
            else if (owner is Project ownerProject)
            {
                SortService.EnsureChildrenHavePositions(ownerProject, typeof(IPackage).FullName);
            }

            // Recorded whether the package was found or created, so the next lookup for this
            // source id hits the cache.
            _cache.AddTargetPackageId(sourcePackage.Id, targetPackage.Id);
            return targetPackage;
        }

        private DirectoryProduct CreateDirectory(DirectoryProduct sourceDirectory, IList<DirectoryProduct> existingDirectoryProducts, IElement owner)
        {
            // Same name-only reuse as packages. TechnicalName is not copied for directories.
            var targetDirectory = existingDirectoryProducts.FirstOrDefault(d => d.Name == sourceDirectory.Name);
            if (targetDirectory == null)
            {
                var targetStereotype = _stereotypeSynchronizer.GetTargetStereoType(sourceDirectory.StereoType);
                AssertRightsToCreateElement(owner, targetStereotype);

                targetDirectory = new DirectoryProduct
                {
                    Name = sourceDirectory.Name,
                    StereoType = targetStereotype,
                    Owner = owner
                };
                _session.SaveOrUpdate(targetDirectory);
                UpdateUserDefinedProperties(sourceDirectory, targetDirectory, null);
            }

            // Only a package owner sorted by position gets position repair; a directory owner does
            // not.
            if (owner is IPackage ownerPackage && ownerPackage.PackageSortKind == PackageSortKind.Position)
            {
                SortService.EnsureChildrenHavePositions(ownerPackage, typeof(DirectoryProduct).FullName);
            }

            _cache.AddTargetDirectoryId(sourceDirectory.Id, targetDirectory.Id);
            return targetDirectory;
        }
    }
}
