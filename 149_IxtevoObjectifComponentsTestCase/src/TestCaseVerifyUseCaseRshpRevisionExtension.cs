/*
 * Provides two extension methods on the TestCaseVerifyUseCaseRshp wrapper. They fetch revisions of
 * its underlying dependency, either at a single revision point or across a time range, and wrap
 * each one as a TestCaseVerifyUseCaseRshpRevision tied to the supplied session. Both methods check
 * their arguments before any lookup. For null arguments they throw ArgumentException rather than
 * ArgumentNullException. Both keep only revisions whose SubtypeName equals the
 * TestCaseVerifyUseCaseRshp subtype string.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

    /// <summary>
    /// Contains methods to access revisions of TestCaseVerifyUseCaseRshp
    /// </summary>
    public static class TestCaseVerifyUseCaseRshpRevisionExtension
    {
        /// <summary>
        /// Gets a revision of the TestCaseVerifyUseCaseRshp by given RevisionPoint Id.
        /// </summary>
        /// <param name="wrapper">A TestCaseVerifyUseCaseRshp.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point id.</param>
        /// <returns></returns>
        public static TestCaseVerifyUseCaseRshpRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            { throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); }
            if (session == null)
            { throw new System.ArgumentException("RiaSession cannot be null.", "session"); }
            // Only zero is rejected as unset, so any other value, including a negative one, goes
            // on to the lookup.
            if (revisionPointId == 0)
            { throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId"); }

            // The wrapped dependency instance resolves the revision that exists at the given
            // revision point.
            IDomainDependencyRevision instance = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Both a missing revision and a revision carrying a different subtype name lead to the
            // null return.
            if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp")
            {
                return new TestCaseVerifyUseCaseRshpRevision(session, instance);
            }

            return null;
            }

        /// <summary>
        /// Gets all revisions of the TestCaseVerifyUseCaseRshp from the given start time till end time .
        /// </summary>
        /// <param name="wrapper">A TestCaseVerifyUseCaseRshp.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">The start revision time.</param>
        /// <param name="endRevisionTime">The end revision time.</param>
        /// <returns></returns>
        public static System.Collections.Generic.IList<TestCaseVerifyUseCaseRshpRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp wrapper, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            if (wrapper == null)
            { throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper"); }
            if (session == null)
            { throw new System.ArgumentException("RiaSession cannot be null.", "session"); }
            // Only a start strictly later than the end is rejected. For example, start 10:00 with
            // end 10:00 passes and queries a zero-length range.
            if (startRevisionTime > endRevisionTime)
            { throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime"); }

            System.Collections.Generic.IList<TestCaseVerifyUseCaseRshpRevision> result = new System.Collections.Generic.List<TestCaseVerifyUseCaseRshpRevision>();
            // A wrapper without an underlying instance yields an empty list instead of an
            // exception.
            if (wrapper.Instance == null) {return result;}
            var allRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);

            // Revisions with any other subtype name are dropped, so the result can be shorter than
            // allRevisions. Matching items keep the order in which allRevisions yields them.
            foreach (IDomainDependencyRevision item in allRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp"))
            {
                result.Add(new TestCaseVerifyUseCaseRshpRevision(session, item));
            }

            // A fresh list is returned on every call, and it is empty when nothing in the range
            // matches.
            return result;
        }
    }
}
