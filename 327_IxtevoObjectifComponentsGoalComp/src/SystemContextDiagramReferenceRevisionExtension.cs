using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Extension class for getting revision data for <see cref="SystemContextDiagramReference"/>.
    /// </summary>
    public static class SystemContextDiagramReferenceRevisionExtension
    {
        /// <summary>
        /// Get revision by revision point id.
        /// </summary>
        /// <param name="wrapper">EntityWrapper of type. </param>
        /// <param name="session">Current session.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <returns>Revision or null if not found.</returns>
        /// <exception cref="ArgumentException">Thrown if there is a problem with the parameters.</exception>
        public static SystemContextDiagramReferenceRevision GetRevisionByRevisionPointId(this SystemContextDiagramReference wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero marks an unset revision point and is rejected before any lookup; other values
            // are passed through unchanged.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The "as" cast turns a revision of another revision kind into null, which the check
            // below then handles.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Only a revision whose subtype name equals this type's full name is wrapped; anything
            // else returns null, just as if nothing were found.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference")
            {
                return new SystemContextDiagramReferenceRevision(session, revision);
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
        public static IList<SystemContextDiagramReferenceRevision> GetRevisionsByRevisionTime(this SystemContextDiagramReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // The span is inclusive of a single instant, so start equal to end is valid; only a
            // reversed range throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            var resultList = new List<SystemContextDiagramReferenceRevision>();

            // A missing instance means there is no history to read, so the caller gets an empty
            // list rather than an error.
            if (wrapper.Instance == null)
            {
                return resultList;
            }

            // Revisions of other element kinds are filtered out by exact subtype name, and the
            // list is materialized once before each entry is wrapped.
            var revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference").ToList();

            foreach (var revision in revisionList)
            {
                resultList.Add(new SystemContextDiagramReferenceRevision(session, revision));
            }

            return resultList;
        }
    }
}
