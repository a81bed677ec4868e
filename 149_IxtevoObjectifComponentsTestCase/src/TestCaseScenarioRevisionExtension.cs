/*
 * Extension methods that fetch historical revisions of a TestCaseScenario wrapper, either one
 * revision by revision point id or all revisions inside a time window. The work is done by the
 * wrapper's Instance, which returns generic IDomainElementRevision records for the given
 * RiaSession. Only records whose SubtypeName equals the fully qualified TestCaseScenario name are
 * turned into TestCaseScenarioRevision objects, and each of these gets the caller's session.
 * Argument checks run before any lookup, so invalid input throws ArgumentException without
 * touching the session.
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
        TestCaseScenarioRevisionExtension
    { 
        public static TestCaseScenarioRevision GetRevisionByRevisionPointId(this TestCaseScenario wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero, the default for long, is treated as no revision point and rejected.
            if (revisionPointId == default(long))
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Records of any other subtype are treated as not found and give null, the same as a
            // missing record.
            if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenario")
            {
                return new TestCaseScenarioRevision(session, rev);
            }
            return null;
        }

        public static IList<TestCaseScenarioRevision> GetRevisionsByRevisionTime(this TestCaseScenario wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed; only a reversed range throws, and it names
            // startRevisionTime as the bad parameter.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<TestCaseScenarioRevision> list = new List<TestCaseScenarioRevision>();

            // With no instance there is nothing to query, so an empty list is returned instead of
            // null.
            if (wrapper.Instance == null)
            {
                return list;
            }

            foreach (IDomainElementRevision rev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenario"))
            {
                list.Add(new TestCaseScenarioRevision(session, rev));
            }
            return list;
        }
    }
}
