/*
 * Extends a test case revision wrapper with a history query. The query returns the revisions of
 * its underlying element within a time window, each wrapped again as a test case revision.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TestCaseRevisionHistoryExtension
    {
        /// <summary>
        /// Arguments are checked first. A null wrapper or session throws ArgumentException, and so
        /// does a start later than the end. Equal start and end times pass.
        /// </summary>
        public static IList<TestCaseRevision> GetRevisionsByRevisionTime(this TestCaseRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            var domainElementRevisions = new List<TestCaseRevision>();
            // With no underlying instance, the result is an empty list rather than an exception.
            if (wrapper.Instance == null)
            {
                return domainElementRevisions;
            }
            var elementRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            // Revisions whose subtype name is not test case are dropped, so the result can be
            // shorter than what the underlying query returned.
            foreach (var revision in elementRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"))
            {
                domainElementRevisions.Add(new TestCaseRevision(session, revision));
            }

            return domainElementRevisions;
        }
    }
}
