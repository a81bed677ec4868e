using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// The extension methods for wrapper class for retrieval of DiagramElementRevisionData.
    /// </summary>
    public static class ActivityDiagramRevisionHistoryExtension
    {
        /// <summary>
        /// Returns all <see cref="ActivityDiagramRevision"/>, which are in the 
        /// interval given as arguments.
        /// </summary>
        /// <param name="wrapper">domainEntityWrapper, for which this method extension gets called</param>
        /// <param name="session">The session in which the revision should be loaded</param>
        /// <param name="startRevisionTime">Start time to search for a revision</param>
        /// <param name="endRevisionTime">End time to search for a revision</param>
        /// <returns>A list of all available <see cref="ActivityDiagramRevision"/>, which
        /// are in the interval</returns>
        /// <exception cref="ArgumentException">
        /// Raised when the DomainEntityWrapper is null or the <see cref="RiaSession"/> is 
        /// null.
        /// </exception>
        public static IList<ActivityDiagramRevision> GetRevisionsByRevisionTime(this ActivityDiagramRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            else if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            else if (startRevisionTime > endRevisionTime)
            {
                // Equal start and end times are accepted; only a start time later than the end
                // time is rejected.
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<ActivityDiagramRevision> result = new List<ActivityDiagramRevision>();

            // A wrapper without an underlying instance yields an empty list rather than an
            // exception, and this check runs only after the arguments have been validated.
            if (wrapper.Instance == null)
            {
                return result;
            }

           // The shared lookup can return revisions of any diagram subtype within the time range,
           // so only those whose SubtypeName is exactly the ActivityDiagram type name are kept.
           foreach (IAbstractDiagramRevision element in IAbstractDiagramRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"))
            {
                result.Add(new ActivityDiagramRevision(session, element));
            }

            return result;
        }
    }
}
