namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;

    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Path, version and snapshot helpers for updates within a release.
    /// </summary>
    public static class UpdateExtension
    {
        /// <summary>
        /// Create the path string.
        /// </summary>
        /// <param name="update">the update.</param>
        /// <returns>the path.</returns>
        public static string GetPath(this Update update)
        {
            if (update == null) { throw new ArgumentNullException("update"); }
            // An absolute path is returned as stored; a relative one is built from the name under
            // the release path.
            if (update.IsRelativePath == false) { return update.Path; }
            var path = update.Name;
            // Without a release, the bare update name is returned as the path.
            if (update.Release != null) { path = Path.Combine(update.Release.GetPath(), path); }

            return path;
        }

        /// <summary>
        /// Calculate the update version out of the attributes.
        /// </summary>
        /// <param name="update">the update.</param>
        /// <returns>the version.</returns>
        public static Version GetUpdateVersion(this Update update)
        {
            if (update == null) { throw new ArgumentNullException("update"); }
            var release = update.Release;
            if (release == null) { throw new Exception(string.Format("update {0} has no release as parent.", update.Name)); }
            if (release.MajorVersion == null || release.MinorVersion == null)
            {
                throw new Exception(string.Format("release {0} has no release version information set.", release.Name));
            }
            if (update.UpdateVersion == null)
            {
                throw new Exception(string.Format("update {0} has no update version information set.", update.Name));
            }

            // The patch field is always 0; for example release 2.3 with update 4 gives 2.3.4.0.
            return new Version(string.Format("{0}.{1}.{2}.0", release.MajorVersion.Value, release.MinorVersion.Value, update.UpdateVersion.Value));
        }

        /// <summary>
        /// Get the last build update version in the release which this updates.
        /// </summary>
        /// <param name="update">the update.</param>
        /// <returns>the update version of the last build update. Null if none is found.</returns>
        public static long? GetLastBuildUpdateVersion(this Update update)
        {
            if (update == null)
            {
                throw new ArgumentNullException("update");
            }

            var release = update.Release;
            if (release == null)
            {
                throw new Exception(string.Format("update {0} has no release as parent.", update.Name));
            }

            // This returns null when no update in the release has a version set; the update itself
            // is part of the set.
            return release.Updates.Max(u => u.UpdateVersion);
        }

        /// <summary>
        /// Get all baseline snapshots of an update.
        /// </summary>
        /// <param name="update">the update.</param>
        /// <returns>the list with productionsnapshots.</returns>
        public static List<ProductionSnapshot> GetPatchBaselinesSnapshots(this Update update)
        {
            if (update == null)
            {
                throw new ArgumentNullException("update");
            }

            var release = update.Release;
            if (release == null)
            {
                throw new Exception(string.Format("update {0} has no release as parent.", update.Name));
            }

            // An update's baseline is only the release's exclusive snapshot; a missing snapshot
            // throws instead of returning an empty list.
            var exclusiveRelease = release.GetExclusiveProductionSnapshot();
            var result = new List<ProductionSnapshot>();
            if (exclusiveRelease != null)
            {
                result.Add(exclusiveRelease);
            }
            else
            {
                throw new Exception(string.Format("Cant't find productionsnapshot for release {0}.", release.Name));
            }

            return result;
        }

        /// <summary>
        /// Gets the element context.
        /// </summary>
        /// <param name="update">the update.</param>
        /// <param name="session">the session.</param>
        /// <returns>the element context</returns>
        public static IElement GetElementContext(this Update update, RiaSession session)
        {
            var package = update?.Release?.SoftwareProduct?.Package;
            if (package == null)
            {
                return null;
            }

            return package.GetElementContext(session);
        }

        /// <summary>
        /// Determines whether [is update produced].
        /// </summary>
        /// <param name="update">The update.</param>
        /// <returns></returns>
        public static bool IsUpdateProduced(this Update update)
        {
            if (update == null)
            {
                throw new ArgumentNullException(nameof(update));
            }

            // An update counts as produced once it has a production snapshot.
            return update.ProductionSnapshot != null;
        }
    }
}
