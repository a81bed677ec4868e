/*
 * Extension methods that return the revision history of a GoalDiagram wrapper as
 * GoalDiagramRevision objects. Each method validates its arguments, asks the wrapped Instance for
 * raw revisions within the supplied RiaSession, and keeps only those whose SubtypeName equals the
 * full GoalDiagram type name. Each revision that is kept is wrapped with the same session. The
 * point lookup returns a single wrapper or null, and the time lookup returns every match in a new
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    public static class GoalDiagramRevisionExtension
    {
        /// <summary>
        /// ArgumentException is thrown for a null wrapper, a null session or a revisionPointId of
        /// 0, before any query runs.
        /// </summary>
        public static GoalDiagramRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var result = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision at that point that is not a GoalDiagram is treated like a missing one and
            // gives null.
            if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
            {
                return new GoalDiagramRevision(session, result);
            } 
            return null;
        }

        public static IList<GoalDiagramRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // An empty range where start equals end is accepted. A start after the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            IList<GoalDiagramRevision> result = new List<GoalDiagramRevision>();
            // When the wrapper has no Instance, an empty list is returned.
            if (wrapper.Instance == null)
            {
                return result;
            }
            // The SubtypeName filter drops revisions of other subtypes, and the query's order is
            // kept.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
            {
                result.Add(new GoalDiagramRevision(session, el));
            }
            return result;
        }
    }
}
