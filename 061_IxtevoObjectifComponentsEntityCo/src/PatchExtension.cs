namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Navigation and version helpers for patches, which hang either directly under a release or
    /// under an update.
    /// </summary>
    public static class PatchExtension
    {
        /// <summary>
        /// Get the related release.
        /// </summary>
        /// <param name="patch">the patch.</param>
        /// <returns>the release.</returns>
        public static Release GetRelease(this Patch patch)
        {
            if (patch == null) { throw new ArgumentNullException("patch"); }
            var release = patch.Release;
            if (release == null)
            {
                // A patch under an update reaches its release through that update; with neither
                // parent this throws.
                if (patch.Update == null) { throw new Exception("Patch has not a update or a release as parent."); }
                release = patch.Update.Release;
            }

            if (release == null) { throw new Exception("Can't find release for patch."); }
            return release;
        }

        /// <summary>
        /// Calculate the patch version out of the attributes.
        /// </summary>
        /// <param name="patch">the patch.</param>
        /// <returns>the version.</returns>
        public static Version GetPatchVersion(this Patch patch)
        {
            if (patch == null) { throw new ArgumentNullException("patch"); }
            var update = patch.Update;
            // GetRelease throws when no release is reachable, so the version checks below always
            // have a release.
            var release = patch.GetRelease();
            if (release.MajorVersion == null || release.MinorVersion == null)
            {
                throw new Exception(string.Format("release {0} has no releaseversion information set.", release));
            }
            // A patch directly under a release has no update, so its third version field is 0; for
            // example release 2.3 with patch 5 gives 2.3.0.5.
            var updateVersion = 0L;
            if (update != null)
            {
                if (update.UpdateVersion == null)
                {
                    throw new Exception(string.Format("update {0} has no updateversion information set.", update));
                }

                updateVersion = update.UpdateVersion.Value;
            }

            if (patch.PatchVersion == null)
            {
                throw new Exception(string.Format("patch {0} has no patchversion information set.", patch));
            }

            // With an update at version 4, the same patch gives 2.3.4.5.
            return new Version(string.Format("{0}.{1}.{2}.{3}", release.MajorVersion.Value, release.MinorVersion.Value, updateVersion, patch.PatchVersion.Value));
        }

        /// <summary>
        /// Get the last build patch version in the release in which this patch is contained.
        /// </summary>
        /// <param name="patch">the patch.</param>
        /// <returns>the patch version of the last build patch. Null if none is found.</returns>
        public static long? GetLastBuildPatchVersion(this Patch patch)
        {
            if (patch == null)
            {
                throw new ArgumentNullException("patch");
            }

            // The update is checked first, so a patch under an update only compares against that
            // update's patches.
            if (patch.Update != null)
            {
                // Max over nullable values ignores nulls and returns null when no patch has a
                // version.
                return patch.Update.Patches.Max(p => p.PatchVersion);
            }

            if (patch.Release != null)
            {
                return patch.Release.Patches.Max(p => p.PatchVersion);
            }

            throw new Exception(string.Format("patch {0} has not a release as parent.", patch));
        }

        /// <summary>
        /// Get all baseline snapshots of a patch.
        /// The patch is in one release. All parents with their snapshots will be part of this list.
        ///
        /// Release
        ///   ReleaseSnapshot
        ///   Update 1
        ///      UpdateSnapshot
        ///      Patch 1
        ///        PatchSnapshot
        ///      Patch 2
        ///        PatchSnapshot
        ///   Patch 1
        ///      PatchSnapshot
        ///      <--- that patch
        ///   Patch 2
        ///      PatchSnapshot
        ///
        /// returned snapshot list
        ///   ReleaseSnapshot
        ///   PatchSnaphost "Patch 1"
        ///   PatchSnaphost "Patch 2"
        /// </summary>
        /// <param name="patch">the patch.</param>
        /// <returns>the list with productionsnapshots.</returns>
        public static List<ProductionSnapshot> GetPatchBaselinesSnapshots(this Patch patch)
        {
            if (patch == null)
            {
                throw new ArgumentNullException("patch");
            }
            var result = new List<ProductionSnapshot>();
            // A patch under a release takes the release's exclusive snapshot plus every other
            // sibling patch snapshot; its own snapshot is excluded.
            if (patch.Release != null)
            {
                // The exclusive snapshot may be null, and it is added without a check.
                result.Add(patch.Release.GetExclusiveProductionSnapshot());
                result.AddRange(patch.Release.Patches.Select(prodPatch => prodPatch.ProductionSnapshot).Where(snapshot => snapshot != null && snapshot.Patch != patch));
            }
            else
            {
                if (patch.Update != null)
                {
                    // The update's own snapshot is added without a null check, so an unproduced
                    // update contributes a null entry.
                    result.Add(patch.Update.ProductionSnapshot);
                    result.AddRange(patch.Update.Patches.Select(prodPatch => prodPatch.ProductionSnapshot).Where(snapshot => snapshot != null && snapshot.Patch != patch));
                }
                else
                {
                    throw new Exception(string.Format("Can't find parent for patch {0}", patch.Name));
                }
            }

            return result;
        }
    }
}
