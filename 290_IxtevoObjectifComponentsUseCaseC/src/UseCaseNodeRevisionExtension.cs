namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using Ixtevo.RiaFramework.RiaServices;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    
    /// <summary>
    /// Extension class UseCaseNodeRevisionExtension.
    /// </summary>
    public static class UseCaseNodeRevisionExtension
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
        public static UseCaseNodeRevision GetRevisionByRevisionPointId(this UseCaseNode wrapper, RiaSession session, long revisionPointId)
        {
            // Checks run in this order, so when several arguments are bad, only the first failing
            // one is reported. A null argument raises ArgumentException, not
            // ArgumentNullException.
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
                // Zero is treated as "not set". Negative identifiers pass this check and go on to
                // the lookup.
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            
            // The lookup goes through the underlying instance and yields a node revision.
            IAbstractDiagramNodeRevision abstractRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            
            // The subtype name must equal the full UseCaseNode type name, using ordinal,
            // case-sensitive equality. Renaming or moving that type makes every revision fail this
            // test. The cast throws if the revision lacks IDiagramElementRevision.
            if (abstractRevision != null && abstractRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode")
            {
                return new UseCaseNodeRevision(session, abstractRevision);
            }
            
            // Null means either that no revision exists or that the revision is of another node
            // kind, such as an actor node.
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
        public static IList<UseCaseNodeRevision> GetRevisionsByRevisionTime(this UseCaseNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
                // Equal start and end times are accepted, which gives a single-instant range.
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            
            IList<UseCaseNodeRevision> revisions = new List<UseCaseNodeRevision>();
            
            // With no underlying instance, the result is an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            
            // Source order is kept. Node revisions of other kinds are dropped by the exact
            // subtype-name match. A revision without IDiagramElementRevision makes the enumeration
            // throw.
            foreach (IAbstractDiagramNodeRevision abstractDiagramNodeRev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode"))
            {
                // Each wrapper shares the caller's session.
                revisions.Add(new UseCaseNodeRevision(session, abstractDiagramNodeRev));
            }
            
            // The list may be empty when nothing in the range matches.
            return revisions;
        }
    }
}
