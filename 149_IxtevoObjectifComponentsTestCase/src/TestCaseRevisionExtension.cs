/*
 * Extension methods that look up past revisions of a TestCase wrapper through its underlying
 * Instance and return them as TestCaseRevision objects. Both methods check their arguments first,
 * then ask the instance for raw IDomainElementRevision records in the given RiaSession. They keep
 * only records whose SubtypeName is the fully qualified TestCase wrapper name, so revisions of
 * other subtypes stored on the same instance are dropped rather than wrapped. Each kept record is
 * wrapped together with the same session, which the revision object then uses for its own lookups.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    public static class
        TestCaseRevisionExtension
    { 
        public static TestCaseRevision GetRevisionByRevisionPointId(this TestCase wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A zero id counts as unset and is rejected, so revision point 0 can never be looked
            // up.
            if (revisionPointId == default(long))
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A missing revision and a revision of another subtype both give null rather than an
            // exception.
            if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
            {
                return new TestCaseRevision(session, rev);
            }
            return null;
        }

        public static IList<TestCaseRevision> GetRevisionsByRevisionTime(this TestCase wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<TestCaseRevision> list = new List<TestCaseRevision>();

            // A wrapper without an instance gives an empty list, not null, so callers can iterate
            // without a check.
            if (wrapper.Instance == null)
            {
                return list;
            }

            foreach (IDomainElementRevision rev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"))
            {
                list.Add(new TestCaseRevision(session, rev));
            }
            return list;
        }
    }
}
