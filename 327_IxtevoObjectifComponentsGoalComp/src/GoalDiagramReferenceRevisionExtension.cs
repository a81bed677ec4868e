using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Extension class for getting revision data for <see cref="GoalDiagramReference"/>.
    /// </summary>
    public static class GoalDiagramReferenceRevisionExtension
    {
        /// <summary>
        /// Get revision by revision point id.
        /// </summary>
        /// <param name="wrapper">EntityWrapper of type. </param>
        /// <param name="session">Current session.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <returns>Revision or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown if there is a problem with the parameters.</exception>
        public static GoalDiagramReferenceRevision GetRevisionByRevisionPointId(this GoalDiagramReference wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // A revision point id of zero counts as unset and is rejected; other values, negative
            // ones included, reach the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The "as" cast makes a non-dependency revision null, so it is treated like a revision
            // that was not found.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The exact full type name must match, so a revision of a different element kind is
            // never wrapped as this type.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference")
            {
                return new GoalDiagramReferenceRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Get revision by start- and end revision time.
        /// </summary>
        /// <param name="wrapper">EntityWrapper of type. </param>
        /// <param name="session">Current session.</param>
        /// <param name="startRevisionTime">Time value of start revision.</param>
        /// <param name="endRevisionTime">Time value of end revision.</param>
        /// <returns>List of revisions.</returns>
        /// <exception cref="ArgumentException">Thrown if there is a problem with the parameters.</exception>
        public static IList<GoalDiagramReferenceRevision> GetRevisionsByRevisionTime(this GoalDiagramReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Start equal to end is accepted as a single instant; only a start time later than the
            // end time is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            var resultList = new List<GoalDiagramReferenceRevision>();

            // With no underlying instance there is nothing to query, so an empty list is returned.
            if (wrapper.Instance == null)
            {
                return resultList;
            }

            // Revisions are kept only when their subtype name matches exactly, and the query is
            // materialized before the wrapping loop runs.
            var revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramReference").ToList();

            foreach (var revision in revisionList)
            {
                resultList.Add(new GoalDiagramReferenceRevision(session, revision));
            }

            return resultList;
        }
    }
}
