/*
 * Gives a PersonaScenarioRevision the list of its element's revisions between two times. After
 * argument checks, the method queries the wrapped Instance for its revisions in that range. It
 * filters them by SubtypeName against the PersonaScenario wrapper's full type name and wraps each
 * survivor in a PersonaScenarioRevision that shares the caller's session.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    public static class PersonaScenarioRevisionHistoryExtension
    {
        public static IList<PersonaScenarioRevision> GetRevisionsByRevisionTime(this PersonaScenarioRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // The range is inclusive of a single instant: start equal to end passes, and start
            // after end throws.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<PersonaScenarioRevision> ret = new List<PersonaScenarioRevision>();

            // A wrapper with no Instance has no history to query, so it yields an empty, non-null
            // list.
            if (wrapper.Instance == null)
            {
                return ret;
            }

            foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario"))
            {
                ret.Add(new PersonaScenarioRevision(session, elementRevision));
            }

            return ret;
        }
    }
}
