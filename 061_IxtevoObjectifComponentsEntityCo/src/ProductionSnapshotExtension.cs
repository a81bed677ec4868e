namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;

    using System;

    /// <summary>
    /// Helpers that resolve a production snapshot to its owning patch, update or release.
    /// </summary>
    public static class ProductionSnapshotExtension
    {
        /// <summary>
        /// Gets the related version of the production snapshot.
        /// The productionsnapshot belongs to a patch or update or release. The
        /// version of the parent will returned.
        /// </summary>
        /// <param name="productionSnapshot">the production snapshot</param>
        /// <returns>the related version</returns>
        public static Version GetRelatedVersionNumber(this ProductionSnapshot productionSnapshot)
        {
            if (productionSnapshot == null) { throw new ArgumentNullException("productionSnapshot"); }

            // The most specific owner wins: patch, then update, then release, because a patch
            // snapshot may also reference its release.
            if (productionSnapshot.Patch != null) { return productionSnapshot.Patch.GetPatchVersion(); }
            if (productionSnapshot.Update != null) { return productionSnapshot.Update.GetUpdateVersion(); }
            if (productionSnapshot.Release != null) { return productionSnapshot.Release.GetReleaseVersion(); }

            throw new Exception(string.Format("ProductionSnapshot with Id {0} has no release as parent.", productionSnapshot.Id));
        }

        /// <summary>
        /// Gets the element context.
        /// </summary>
        /// <param name="productionSnapshot">the production snapshot.</param>
        /// <param name="session">the session.</param>
        /// <returns>the element context</returns>
        public static IElement GetElementContext(this ProductionSnapshot productionSnapshot, RiaSession session)
        {
            // Only the release reference is followed, so snapshots without a direct release yield
            // null.
            var package = productionSnapshot?.Release?.GetEnclosingPackage();
            if (package == null)
            {
                return null;
            }

            return package.GetElementContext(session);
        }
    }
}
