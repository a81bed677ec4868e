/*
 * Extends the test case step wrapper with two history queries against its underlying element. One
 * returns the revision at a given revision point, and the other returns every revision within a
 * time window. Each result is wrapped again as a step revision only after its subtype name matches
 * test case step. Both queries validate their arguments first and throw ArgumentException on bad
 * input.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaServices;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TestCaseStepRevisionExtension
    {
        /// <summary>
        /// A revision point id of zero is treated as unset and rejected. Any other value goes
        /// straight to the element's lookup.
        /// </summary>
        public static TestCaseStepRevision GetRevisionByRevisionPointId(this TestCaseStep wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var domainElementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Returns null when there is no revision at that point or when the revision found
            // there has another subtype.
            if (domainElementRevision != null && domainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep")
            {
                return new TestCaseStepRevision(session, domainElementRevision);
            }

            return null;
        }

        /// <summary>
        /// A start later than the end throws, while equal times pass. With no underlying instance
        /// the result is an empty list.
        /// </summary>
        public static IList<TestCaseStepRevision> GetRevisionsByRevisionTime(this TestCaseStep wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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

            var domainElementRevisions = new List<TestCaseStepRevision>();
            if (wrapper.Instance == null)
            {
                return domainElementRevisions;
            }
            var elementRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            // Only revisions whose subtype is test case step are kept, in the order the underlying
            // query returned them.
            foreach (var revision in elementRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep"))
            {
                domainElementRevisions.Add(new TestCaseStepRevision(session, revision));
            }

            return domainElementRevisions;
        }
    }
}
