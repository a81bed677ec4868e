/*
 * Extension methods that return the stored revisions of a Goal wrapper as GoalRevision objects.
 * Each method validates its arguments, treats a wrapper without an Instance as having no history,
 * and otherwise queries that Instance through the given RiaSession. Only raw revisions whose
 * SubtypeName equals the full Goal type name are kept, and each is wrapped with the same session.
 * A single revision point yields one GoalRevision or null, and a time range yields a new, possibly
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    public static class GoalRevisionExtension
    {
        /// <summary>
        /// A null wrapper, a null session or a revisionPointId of 0 raises ArgumentException before
        /// the Instance is touched.
        /// </summary>
        public static GoalRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal wrapper, RiaSession session, long revisionPointId)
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
            // A wrapper with no Instance returns null here, before any query is made.
            if (wrapper.Instance == null)
            {
                return null;
            }
            var result = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision that is found but does not have the Goal subtype is reported as null.
            if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
            {
                return new GoalRevision(session, result);
            } 
            return null;
        }

        public static IList<GoalRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // The bounds may be equal. A start after the end throws ArgumentException.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            IList<GoalRevision> result = new List<GoalRevision>();
            if (wrapper.Instance == null)
            {
                return result;
            }
            // Revisions of other subtypes are filtered out, and the rest are wrapped in the order
            // the query gives them.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal"))
            {
                result.Add(new GoalRevision(session, el));
            }
            return result;
        }
    }
}
