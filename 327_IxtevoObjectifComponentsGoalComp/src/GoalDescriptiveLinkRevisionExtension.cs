using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Extension class for getting revision data for <see cref="GoalDescriptiveLink"/>.
    /// </summary>
    public static class GoalDescriptiveLinkRevisionExtension
    {
        /// <summary>
        /// Get revision by revision point id.
        /// </summary>
        /// <param name="wrapper">EntityWrapper of type. </param>
        /// <param name="session">Current session.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <returns>Revision or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown if there is a problem with the parameters.</exception>
        public static GoalDescriptiveLinkRevision GetRevisionByRevisionPointId(this GoalDescriptiveLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is the unset marker for a revision point id and is rejected; every other value
            // is forwarded to the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // Unlike the dependency and link kinds, this type is read as an element revision; the
            // "as" cast gives null for any other revision kind.
            var revision = wrapper.Instance?.GetRevisionByRevisionPointId(session, revisionPointId);

            // The exact subtype name check keeps revisions of other element kinds from being
            // wrapped; in that case null is returned.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDescriptiveLink")
            {
                return new GoalDescriptiveLinkRevision(session, revision);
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
        public static IList<GoalDescriptiveLinkRevision> GetRevisionsByRevisionTime(this GoalDescriptiveLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal bounds are allowed; only a start time after the end time throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            var resultList = new List<GoalDescriptiveLinkRevision>();

            // A wrapper with no underlying instance has no history, so an empty list is returned
            // instead of an error.
            if (wrapper.Instance == null)
            {
                return resultList;
            }

            // The results are filtered by exact subtype name and materialized once, so the history
            // query is not run again while wrapping.
            var revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDescriptiveLink").ToList();

            foreach (var revision in revisionList)
            {
                resultList.Add(new GoalDescriptiveLinkRevision(session, revision));
            }

            return resultList;
        }
    }
}
