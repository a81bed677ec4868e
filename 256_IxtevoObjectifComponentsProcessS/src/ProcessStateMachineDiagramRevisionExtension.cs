using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
    /// <summary>
    /// Extension class that gets the ProcessStateMachineDiagram revision by revision Time or revision point id 
    /// </summary>
    public static class ProcessStateMachineDiagramRevisionExtension
    {
        /// <summary>
        /// Get the ProcessStateMachineDiagram revision by the given revision point id if the revision exists.
        /// </summary>
        /// <param name="wrapper">Domain entity wrapper instance</param>
        /// <param name="session">Ria session</param>
        /// <param name="revisionPointId">Revision point id that are registered in the repository</param>/// <returns>if the revision exists, a revision wrapper is returned, else, null is returned</returns>
        public static ProcessStateMachineDiagramRevision GetRevisionByRevisionPointId(this ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram wrapper, RiaSession session, long revisionPointId)
        {
            // Null arguments are reported as ArgumentException, not ArgumentNullException, so
            // callers catching only the latter will not catch these.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is treated as "not set"; any other value, negative values included, is passed
            // to the repository.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // Unlike GetRevisionsByRevisionTime, this reads wrapper.Instance with no null check.
            IAbstractDiagramRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision of another subtype, or no revision at that point, gives null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
                return new ProcessStateMachineDiagramRevision(session, revision);

            return null;
        }

        /// <summary>
        /// Get all the revisions for ProcessStateMachineDiagram domain entity between two dates.
        /// </summary>
        //// <param name="wrapper">Domain entity wrapper instance</param>
        /// <param name="session">Ria session</param>
        /// <param name="startRevisionTime">Start Revision Time</param>
        /// <param name="endRevisionTime">End Revision Time</param>
        /// <returns>List of RevisionTime</returns>
        public static IList<ProcessStateMachineDiagramRevision> GetRevisionsByRevisionTime(this ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Equal start and end times are allowed; only a start later than the end is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }
            IList<ProcessStateMachineDiagramRevision> result = new List<ProcessStateMachineDiagramRevision>();
            // A wrapper with no instance yields an empty list, not null and not an exception.
            if (wrapper.Instance == null)
            {
                return result;
            }
            else foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                                                               .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram"))
                    result.Add(new ProcessStateMachineDiagramRevision(session, element));
            return result;
        }
    }
}
