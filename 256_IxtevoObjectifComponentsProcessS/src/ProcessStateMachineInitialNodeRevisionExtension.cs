using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
    /// <summary>
    /// Extension class that gets the ProcessStateMachineInitialNode revision by revision Time or revision point id 
    /// </summary>
    public static class ProcessStateMachineInitialNodeRevisionExtension
    {
        /// <summary>
        /// Get the ProcessStateMachineInitialNode revision by the given revision point id if the revision exists.
        /// </summary>
        /// <param name="wrapper">Domain entity wrapper instance</param>
        /// <param name="session">Ria session</param>
        /// <param name="revisionPointId">Revision point id that are registered in the repository</param>/// <returns>if the revision exists, a revision wrapper is returned, else, null is returned</returns>
        public static ProcessStateMachineInitialNodeRevision GetRevisionByRevisionPointId(this ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode wrapper, RiaSession session, long revisionPointId)
        {
            // Null arguments are reported as ArgumentException, not ArgumentNullException.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is treated as "not set"; any other value is passed to the repository as is.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // Unlike GetRevisionsByRevisionTime, this reads wrapper.Instance with no null check.
            IAbstractDiagramNodeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Only a revision whose subtype name is the initial node is wrapped; a revision of
            // another subtype, or none at that point, gives null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode")
                return new ProcessStateMachineInitialNodeRevision(session, revision);

            return null;
        }

        /// <summary>
        /// Get all the revisions for ProcessStateMachineInitialNode domain entity between two dates.
        /// </summary>
        //// <param name="wrapper">Domain entity wrapper instance</param>
        /// <param name="session">Ria session</param>
        /// <param name="startRevisionTime">Start Revision Time</param>
        /// <param name="endRevisionTime">End Revision Time</param>
        /// <returns>List of RevisionTime</returns>
        public static IList<ProcessStateMachineInitialNodeRevision> GetRevisionsByRevisionTime(this ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
            IList<ProcessStateMachineInitialNodeRevision> result = new List<ProcessStateMachineInitialNodeRevision>();
            // A wrapper with no instance yields an empty list rather than null.
            if (wrapper.Instance == null)
            {
                return result;
            }
            else foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                                                               .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode"))
                    result.Add(new ProcessStateMachineInitialNodeRevision(session, element));
            return result;
        }
    }
}
