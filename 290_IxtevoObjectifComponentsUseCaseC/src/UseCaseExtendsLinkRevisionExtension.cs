namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using Ixtevo.RiaFramework.RiaServices;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    
    /// <summary>
    /// Extension class UseCaseExtendsLinkRevisionExtension.
    /// </summary>
    public static class UseCaseExtendsLinkRevisionExtension
    {
        /// <summary>
        /// Gets revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Revision of use case extends link.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// RevisionPointId is not set. - revisionPointId.
        /// </exception>
        public static UseCaseExtendsLinkRevision GetRevisionByRevisionPointId(this UseCaseExtendsLink wrapper, RiaSession session, long revisionPointId)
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
                // Zero means unset. Negative identifiers continue to the lookup.
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            
            // The instance returns a generic edge revision that any link kind may share.
            IAbstractDiagramEdgeRevision abstractRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            
            // Only an exact, case-sensitive match on the full UseCaseExtendsLink type name accepts
            // the revision. Renaming or moving that type rejects every revision. The cast throws
            // if IDiagramElementRevision is not implemented.
            if (abstractRevision != null && abstractRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink")
            {
                return new UseCaseExtendsLinkRevision(session, abstractRevision);
            }
            
            // Null covers both a missing revision and an edge of a different link kind.
            return null;
        }
        
        /// <summary>
        /// Gets the revisions by revision time.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">Start time of the revision.</param>
        /// <param name="endRevisionTime">End time of the revision.</param>
        /// <returns>List of revisions for use case extends link.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// Start revision time can't be bigger than end date. - startRevisionTime.
        /// </exception>
        public static IList<UseCaseExtendsLinkRevision> GetRevisionsByRevisionTime(this UseCaseExtendsLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
            
            IList<UseCaseExtendsLinkRevision> revisions = new List<UseCaseExtendsLinkRevision>();
            
            // With no underlying instance, the result is an empty list rather than null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            
            // Source order is kept. Edges whose subtype name is not exactly UseCaseExtendsLink are
            // dropped. A non-IDiagramElementRevision element makes the enumeration throw.
            foreach (IAbstractDiagramEdgeRevision abstractDiagramEdgeRev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink"))
            {
                // Each wrapper shares the caller's session.
                revisions.Add(new UseCaseExtendsLinkRevision(session, abstractDiagramEdgeRev));
            }
            
            // The list may be empty when no extends-link revision is in range.
            return revisions;
        }
    }
}
