/*
 * Extension methods that turn the revision history of a SpecHierarchy wrapper into
 * SpecHierarchyRevision objects. A lookup by revision point returns one wrapped revision or null,
 * and a lookup by time range returns a list that may be empty. Both validate their inputs before
 * asking the wrapped Instance for revisions with the caller's session. Only revisions whose
 * SubtypeName matches the SpecHierarchy type name are wrapped.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// SpecHierarchyRevision extension.
    /// </summary>
    public static class SpecHierarchyRevisionExtension
    {
        /// <summary>
        /// Gets the SpecHierarchyRevision for RevisionPointId.
        /// </summary>
        /// <param name="wrapper">Extended wrapper.</param>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="revisionPointId">RevisionPointId.</param>
        /// <returns>Specified SpecHierarchyRevision.</returns>
        public static SpecHierarchyRevision GetRevisionByRevisionPointId(this SpecHierarchy wrapper, RiaSession session, long revisionPointId)
        {
            // Null arguments are reported as ArgumentException with the parameter name rather than
            // as ArgumentNullException.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero marks an unset revision point and is refused before any lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Null comes back both when the Instance has no revision at this point and when the
            // revision belongs to another subtype.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")
            {
                return new SpecHierarchyRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets all SpecHierarchyRevision wrappers.
        /// </summary>
        /// <param name="wrapper">Extended wrapper.</param>
        /// <param name="session">Current RiaSession.</param>
        /// <param name="startRevisionTime">Start revision time.</param>
        /// <param name="endRevisionTime">End revision time.</param>
        /// <returns>SpecHierarchyRevision wrappers.</returns>
        public static IList<SpecHierarchyRevision> GetRevisionsByRevisionTime(this SpecHierarchy wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Only a start after the end is refused, so a zero-length range is a valid query.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            var returnList = new List<SpecHierarchyRevision>();

            // When the wrapper has no Instance, the result is an empty list, not null.
            if (wrapper.Instance == null)
            {
                return returnList;
            }

            // Each revision from the range is kept only if its SubtypeName matches, then wrapped
            // with the same session.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy"))
            {
                returnList.Add(new SpecHierarchyRevision(session, el));
            }

            return returnList;
        }
    }
}
