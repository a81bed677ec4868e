namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using Ixtevo.RiaFramework.RiaServices;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    
    /// <summary>
    /// Extension class ActorNodeRevisionExtension.
    /// </summary>
    public static class ActorNodeRevisionExtension
    {
        /// <summary>
        /// Gets revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Revision of diagram node.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// RevisionPointId is not set. - revisionPointId.
        /// </exception>
        public static ActorNodeRevision GetRevisionByRevisionPointId(this ActorNode wrapper, RiaSession session, long revisionPointId)
        {
            // Checks run in this order, so only the first failing argument is reported. A null
            // argument raises ArgumentException, not ArgumentNullException.
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            else if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            else if (revisionPointId == 0)
            {
                // Zero counts as unset. Negative identifiers are passed on to the lookup.
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            
            // The lookup goes through the underlying instance and yields a generic node revision.
            IAbstractDiagramNodeRevision abstractRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            
            // The subtype name must equal the full ActorNode type name exactly, with
            // case-sensitive ordinal equality. Renaming or moving ActorNode breaks this match. The
            // cast throws if the revision lacks IDiagramElementRevision.
            if (abstractRevision != null && abstractRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode")
            {
                return new ActorNodeRevision(session, abstractRevision);
            }
            
            // Null is returned both for a missing revision and for a node revision of another
            // kind, such as a use-case node.
            return null;
        }
        
        /// <summary>
        /// Gets the revisions by revision time.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">Start time of the revision.</param>
        /// <param name="endRevisionTime">End time of the revision.</param>
        /// <returns>List of revisions for diagram node.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// Start revision time can't be bigger than end date. - startRevisionTime.
        /// </exception>
        public static IList<ActorNodeRevision> GetRevisionsByRevisionTime(this ActorNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            else if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            else if (startRevisionTime > endRevisionTime)
            {
                // Equal start and end times are allowed and give a single-instant range.
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            
            IList<ActorNodeRevision> revisions = new List<ActorNodeRevision>();
            
            // With no underlying instance, an empty list is returned rather than null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            
            // Source order is kept. Only revisions whose subtype is exactly ActorNode pass. Any
            // element lacking IDiagramElementRevision makes the enumeration throw.
            foreach (IAbstractDiagramNodeRevision abstractDiagramNodeRev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode"))
            {
                // Each wrapper is built with the caller's session.
                revisions.Add(new ActorNodeRevision(session, abstractDiagramNodeRev));
            }
            
            // The result may be empty when no actor-node revision falls in the range.
            return revisions;
        }
    }
}
