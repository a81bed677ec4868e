/*
 * Looks up revisions of a TestCaseControlFlow wrapper's underlying dependency instance, either the
 * single revision at a revision point or every revision inside a time interval. Each revision
 * whose SubtypeName equals the full TestCaseControlFlow type name is wrapped in a
 * TestCaseControlFlowRevision bound to the given session. Revisions of any other subtype are
 * dropped: the point lookup returns null and the interval lookup leaves them out of its list.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    /// <summary>
    /// Extension class for TestCaseControlFlowRevision.
    /// </summary>
    public static class TestCaseControlFlowRevisionExtension
    {
        /// <summary>
        /// Gets TestCaseControlFlow revision for specified revision point.
        /// </summary>
        /// <param name="wrapper">DomainEntityWrapper.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="revisionPointId">RevisionPoint Id.</param>
        /// <returns>TestCaseControlFlow revision.</returns>
        public static TestCaseControlFlowRevision GetRevisionByRevisionPointId(this TestCaseControlFlow wrapper, RiaSession session, long revisionPointId)
        {
            // Null wrapper and session are reported as ArgumentException, not
            // ArgumentNullException, so a caller catching only ArgumentNullException will not
            // catch these.
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Only 0 is rejected as unset; negative ids pass through to the instance lookup
            // unchanged.
            if (revisionPointId == 0L) throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            IDomainDependencyRevision foundRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype check keeps a revision of some other dependency type from being wrapped
            // as a control flow; such a revision yields null, the same as finding no revision at
            // all.
            if (foundRevision != null && foundRevision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow")
            {
                return new TestCaseControlFlowRevision(session, foundRevision);
            }
            return null;
        }

        /// <summary>
        /// Gets List of TestCaseControlFlow revisions for specified interval.
        /// </summary>
        /// <param name="wrapper">DomainEntityWrapper.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionTime">Interval start date.</param>
        /// <param name="endRevisionTime">Interval end date.</param>
        /// <returns>TestCaseControlFlow revision.</returns>
        public static IList<TestCaseControlFlowRevision> GetRevisionsByRevisionTime(this TestCaseControlFlow wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Equal start and end times pass this check, giving a zero-length interval.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            IList<TestCaseControlFlowRevision> revisionList = new List<TestCaseControlFlowRevision>();
            // With no underlying instance there is nothing to query, so an empty list is returned
            // rather than null.
            if (wrapper.Instance == null)
            {
                return revisionList;
            }
            // Revisions are wrapped in the order the instance query returns them, after filtering
            // on the same subtype name used by the single-revision lookup.
            foreach (IDomainDependencyRevision foundRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow"))
            {
                revisionList.Add(new TestCaseControlFlowRevision(session, foundRevision));
            }
            return revisionList;
        }
    }
}
