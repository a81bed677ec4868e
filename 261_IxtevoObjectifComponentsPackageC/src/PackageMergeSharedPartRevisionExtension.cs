/*
 * Reads the revision history of a PackageMergeSharedPart. It works through the shared-edge-part
 * revision extension and keeps only entries whose SubtypeName matches the PackageMergeSharedPart
 * type name exactly. The single-point lookup returns one typed revision or null. The time-range
 * lookup returns a list that may be empty. Every result is wrapped together with the session used
 * for the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    public static class PackageMergeSharedPartRevisionExtension
    {
        /// <summary>
        /// Resolves one revision point to a typed revision. Null means no revision exists there or
        /// the stored revision belongs to another subtype.
        /// </summary>
        public static PackageMergeSharedPartRevision GetRevisionByRevisionPointId(this PackageMergeSharedPart wrapper, RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));

            // A revision point id of 0 is not accepted as a real point.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            // The wrapper's Instance is passed on as is; the base extension performs the actual
            // lookup.
            var rev = EntityRevisions.IAbstractSharedEdgePartRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
            return (rev != null) && rev.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart" 
                ? new PackageMergeSharedPartRevision(session, rev) 
                : null;
        }

        /// <summary>
        /// Gathers revisions inside the time window, keeping the base query's order.
        /// </summary>
        public static IList<PackageMergeSharedPartRevision> GetRevisionsByRevisionTime(this PackageMergeSharedPart wrapper, RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));

            // Only a start later than the end is an error; identical times are permitted.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            var revisions = new List<PackageMergeSharedPartRevision>();

            // With no instance there is nothing to query, so an empty list is returned.
            if (wrapper.Instance == null)
                return revisions;

            var foundRevisions = EntityRevisions.IAbstractSharedEdgePartRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime);
            var filteredRevisions = foundRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart");
            foreach (var revision in filteredRevisions)
            {
                revisions.Add(new PackageMergeSharedPartRevision(session, revision));
            }
            return revisions;
        }

    }
}
