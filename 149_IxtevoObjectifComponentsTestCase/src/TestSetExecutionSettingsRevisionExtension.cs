/*
 * Extends the test set execution settings wrapper with two history queries against its underlying
 * element. One returns the revision at a given revision point, and the other returns every
 * revision within a time window. A revision is wrapped again only if its subtype name matches test
 * set execution settings. Both queries check their arguments before any lookup and throw
 * ArgumentException on bad input.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaServices;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TestSetExecutionSettingsRevisionExtension
    {
        /// <summary>
        /// A null wrapper or session throws, and so does a revision point id of zero, which counts
        /// as unset.
        /// </summary>
        public static TestSetExecutionSettingsRevision GetRevisionByRevisionPointId(this TestSetExecutionSettings wrapper, RiaSession session, long revisionPointId)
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
            // Returns null when no revision exists at that point or when the revision found has a
            // different subtype.
            if (domainElementRevision != null && domainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestSetExecutionSettings")
            {
                return new TestSetExecutionSettingsRevision(session, domainElementRevision);
            }

            return null;
        }

        /// <summary>
        /// A start later than the end throws, while equal times pass. An underlying instance that
        /// is null yields an empty list rather than an exception.
        /// </summary>
        public static IList<TestSetExecutionSettingsRevision> GetRevisionsByRevisionTime(this TestSetExecutionSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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

            var domainElementRevisions = new List<TestSetExecutionSettingsRevision>();
            if (wrapper.Instance == null)
            {
                return domainElementRevisions;
            }
            var elementRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            // Revisions of any other subtype are dropped, so the list may be shorter than the
            // underlying result, and it keeps that result's order.
            foreach (var revision in elementRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestSetExecutionSettings"))
            {
                domainElementRevisions.Add(new TestSetExecutionSettingsRevision(session, revision));
            }

            return domainElementRevisions;
        }
    }
}
