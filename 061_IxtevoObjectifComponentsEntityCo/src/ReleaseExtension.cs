namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;

    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Path, version and lookup helpers for releases.
    /// </summary>
    public static class ReleaseExtension
    {
        /// <summary>
        /// Create the path string.
        /// </summary>
        /// <param name="release">the release</param>
        /// <returns>the path</returns>
        public static string GetPath(this Release release)
        {
            if (release == null) { throw new ArgumentNullException("release"); }
            // Relative paths nest under the software product path, so product, release and update
            // names form the folder chain.
            if (release.IsRelativePath == false) { return release.Path; }
            var path = release.Name;
            if (release.SoftwareProduct != null) { path = Path.Combine(release.SoftwareProduct.GetPath(), path); }
            return path;
        }

        /// <summary>
        /// Extracts the exclusive snapshot for a release.
        /// </summary>
        /// <param name="release">the release.</param>
        /// <returns>The exclusive snapshot of that release that has no patch or update as parent.</returns>
        public static ProductionSnapshot GetExclusiveProductionSnapshot(this Release release)
        {
            if (release == null) { throw new ArgumentNullException("release"); }
            ProductionSnapshot snapshotResult = null;
            // Exclusive means owned by the release itself, not by a patch or update; at most one
            // may exist.
            foreach(var snapshot in release.ProductionSnapshots.Where(v => v.Patch == null && v.Update == null))
            {
                if(snapshotResult != null)
                {
                    // Finding a second exclusive snapshot is treated as corrupt data and throws
                    // rather than choosing one.
                    throw new Exception(string.Format("release {0} has more than one exclusive productionsnapshot.", release));
                }
                snapshotResult = snapshot;
            }
            // Returns null when the release has no exclusive snapshot.
            return snapshotResult;
        }

        /// <summary>
        /// Calculate the release version out of the attributes.
        /// </summary>
        /// <param name="release">the release</param>
        /// <returns>the version</returns>
        public static Version GetReleaseVersion(this Release release)
        {
            if (release == null) { throw new ArgumentNullException("release"); }
            if (release.MajorVersion == null || release.MinorVersion == null)
            {
                throw new Exception(string.Format("release {0} has no releaseversion information set.", release));
            }
            // Release versions always end in .0.0; for example major 2, minor 3 gives 2.3.0.0.
            return new Version((string.Format("{0}.{1}.0.0", release.MajorVersion, release.MinorVersion)));
        }
        
        /// <summary>
        /// navigate to the core product for given release.
        /// A connectionCore or a product core itself.
        /// </summary>
        /// <param name="release">the release</param>
        /// <returns>the core product</returns>
        public static SoftwareProduct GetCoreProduct(this Release release)
        {
            if (release == null) { throw new ArgumentNullException("release"); }
            if (release.SoftwareProduct == null) { throw new Exception(string.Format("Can't find product for release {0}.", release.Name)); }
            return release.SoftwareProduct.GetCoreProduct();
        }

        /// <summary>
        /// Find the next release with a version number that is as high as possible in the given product core.
        /// </summary>
        /// <param name="release">the release.</param>
        /// <returns>the release with highest possible version number. Null otherwise.</returns>
        public static Release GetLastBuildReleaseOfProduct(this Release release)
        {
            if (release == null) { throw new ArgumentNullException("release"); }
            if (release.SoftwareProduct == null) { throw new Exception(string.Format("Can't find product for release {0}.", release.Name)); }
            Release nextRelease = null;
            // Starting at 0.0 with a strict comparison means a release numbered exactly 0.0 is
            // never chosen.
            long major = 0;
            long minor = 0;
            foreach (var r in release.SoftwareProduct.Releases)
            {
                // Only releases that have been produced, meaning they have at least one snapshot,
                // count as built.
                if (r.ProductionSnapshots.Count == 0)
                {
                    continue;
                }
                if (r.MajorVersion.HasValue == false || r.MinorVersion.HasValue == false)
                {
                    continue;
                }
                // Ordering is by major, then minor; with 2.3 and 2.10, 2.10 wins because numbers
                // compare, not strings.
                if (r.MajorVersion.Value > major || (r.MajorVersion.Value == major && r.MinorVersion.Value > minor))
                {
                    major = r.MajorVersion.Value;
                    minor = r.MinorVersion.Value;
                    nextRelease = r;
                }
            }
            // The release may select itself, and null comes back when no release is produced and
            // versioned.
            return nextRelease;
        }

        /// <summary>
        /// Gets the element context.
        /// </summary>
        /// <param name="release">the release.</param>
        /// <param name="session">the session.</param>
        /// <returns>the element context</returns>
        public static IElement GetElementContext(this Release release, RiaSession session)
        {
            var package = release?.SoftwareProduct?.Package;
            if (package == null)
            {
                return null;
            }

            return package.GetElementContext(session);
        }

        /// <summary>
        /// Gets the enclosing package.
        /// </summary>
        /// <param name="release">The release.</param>
        /// <returns></returns>
        public static IPackage GetEnclosingPackage(this Release release)
        {
            return release?.SoftwareProduct?.Package;
        }

        /// <summary>
        /// Determines whether is release produced.
        /// </summary>
        /// <param name="release">The release.</param>
        /// <returns></returns>
        public static bool IsReleaseProduced(this Release release)
        {
            if (release == null)
            {
                throw new ArgumentNullException(nameof(release));
            }

            // A release counts as produced once it has any snapshot, including patch or update
            // snapshots.
            return release.ProductionSnapshots.Count > 0;
        }
    }
}
