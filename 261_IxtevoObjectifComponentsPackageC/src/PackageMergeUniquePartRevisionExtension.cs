/*
 * Fetches revisions of a PackageMergeUniquePart through the unique-edge-part revision extension.
 * The base results are filtered so that only those whose SubtypeName equals the
 * PackageMergeUniquePart type name remain. Each survivor is turned into a
 * PackageMergeUniquePartRevision that shares the query's session. The single lookup and the
 * time-range lookup apply the same argument checks before the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    public static class PackageMergeUniquePartRevisionExtension
    {
        /// <summary>
        /// Returns a typed revision for the given point. The result is null when the base lookup
        /// returns nothing or a revision of another subtype.
        /// </summary>
        public static PackageMergeUniquePartRevision GetRevisionByRevisionPointId(this PackageMergeUniquePart wrapper, RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));

            // The id must be non-zero; 0 means it was never set.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            var rev = EntityRevisions.IAbstractUniqueEdgePartRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
            return (rev != null) && rev.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart" 
                ? new PackageMergeUniquePartRevision(session, rev) 
                : null;
        }

        /// <summary>
        /// Returns every matching revision in the time window as a fresh list.
        /// </summary>
        public static IList<PackageMergeUniquePartRevision> GetRevisionsByRevisionTime(this PackageMergeUniquePart wrapper, RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));

            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));

            // For example, start 12:00 and end 12:00 is valid, while start 12:01 with end 12:00
            // throws.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            var revisions = new List<PackageMergeUniquePartRevision>();

            // A missing instance gives an empty result rather than a call into the base extension.
            if (wrapper.Instance == null)
                return revisions;

            var foundRevisions = EntityRevisions.IAbstractUniqueEdgePartRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime);
            // This string comparison is case-sensitive and must match the stored subtype name
            // exactly.
            var filteredRevisions = foundRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart");
            foreach (var revision in filteredRevisions)
            {
                revisions.Add(new PackageMergeUniquePartRevision(session, revision));
            }
            return revisions;
        }

    }
}
