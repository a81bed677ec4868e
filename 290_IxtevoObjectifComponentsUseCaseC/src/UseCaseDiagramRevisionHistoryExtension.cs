/*
 * Collects the revisions of a use case diagram's underlying element within a time window. The
 * method validates its arguments and fetches the Instance's revisions for that window. It discards
 * every revision whose SubtypeName differs from the UseCaseDiagram wrapper's full type name and
 * wraps each remaining one in a UseCaseDiagramRevision tied to the given session.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    public static class UseCaseDiagramRevisionHistoryExtension
    {
        public static IList<UseCaseDiagramRevision> GetRevisionsByRevisionTime(this UseCaseDiagramRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Only a start later than the end is rejected, so a zero-length window is allowed.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<UseCaseDiagramRevision> ret = new List<UseCaseDiagramRevision>();

            // When Instance is null there is nothing to query, and the list comes back empty
            // instead of null.
            if (wrapper.Instance == null)
            {
                return ret;
            }

            foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))
            {
                ret.Add(new UseCaseDiagramRevision(session, elementRevision));
            }

            return ret;
        }
    }
}
