using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    ///<summary>
    /// Revision extension for type <see cref="ActivityDiagramNode"/>.
    /// </summary>
    public static class ActivityDiagramNodeRevisionExtension
    {
        /// <summary>
        /// Gets ActivityDiagramNodeRevision wrapper by RevisionPointId.
        /// </summary>
        /// <param name="wrapper">ActivityDiagramNode wrapper instance.</param>
        /// <param name="session">Session where context revision should be found.</param>
        /// <param name="revisionPointId">Id of Revision Point where revision is located.</param>
        /// <returns>Found revision ActivityDiagramNodeRevision wrapper instance; otherwise - null.</returns>
        public static ActivityDiagramNodeRevision GetRevisionByRevisionPointId(this ActivityDiagramNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A zero id means no revision point was chosen, so it is rejected before any lookup
            // runs.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // Unlike the time-range method, this call has no null check on wrapper.Instance.
            IAbstractDiagramNodeRevision instance = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The cast reads SubtypeName, and a revision of any other node subtype gives null
            // rather than a wrapper of the wrong type.
            if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")
            {
                return new ActivityDiagramNodeRevision(session, instance);
            }
            return null;
        }
        /// <summary>
        /// Gets ActivityDiagramNodeRevision wrappers by RevisionTime.
        /// </summary>
        /// <param name="wrapper">ActivityDiagramNode wrapper instance.</param>
        /// <param name="session">Session where context revision should be found.</param>
        /// <param name="startRevisionTime">The time where earliest revision should be found.</param>
        /// <param name="endRevisionTime">The time where latest revision should be found.</param>
        /// <returns>List of found revision <see cref="ActivityDiagramNodeRevision"/> in specific Revision Time range.</returns>
        public static IList<ActivityDiagramNodeRevision> GetRevisionsByRevisionTime(this ActivityDiagramNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed, which asks for revisions at a single instant.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            IList<ActivityDiagramNodeRevision> results = new List<ActivityDiagramNodeRevision>();

            // A wrapper with no underlying instance gives an empty list instead of throwing.
            if (wrapper.Instance == null)
            {
                return results;
            }

            // Revisions whose subtype is not ActivityDiagramNode are dropped, so the list can be
            // shorter than what the lookup returned, and it keeps the order the lookup returned.
            foreach (IAbstractDiagramNodeRevision iDiagramElement in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                                                                  .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
            {
                results.Add(new ActivityDiagramNodeRevision(session, iDiagramElement));
            }
            return results;
        }
    }
}
