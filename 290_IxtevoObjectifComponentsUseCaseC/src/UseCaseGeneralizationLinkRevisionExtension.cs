namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using Ixtevo.RiaFramework.RiaServices;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    
    /// <summary>
    /// Extension class UseCaseGeneralizationLinkRevisionExtension.
    /// </summary>
    public static class UseCaseGeneralizationLinkRevisionExtension
    {
        /// <summary>
        /// Gets revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Revision class of generalization link between use cases.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// RevisionPointId is not set. - revisionPointId.
        /// </exception>
        public static UseCaseGeneralizationLinkRevision GetRevisionByRevisionPointId(this UseCaseGeneralizationLink wrapper, RiaSession session, long revisionPointId)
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
                // Zero means unset. Negative identifiers still reach the lookup.
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            
            // The instance returns a generic edge revision that is shared by all link kinds.
            IAbstractDiagramEdgeRevision abstractRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            
            // The exact, case-sensitive full name UseCaseGeneralizationLink separates this kind
            // from ActorGeneralizationLink, which has the same shape. Renaming or moving the type
            // breaks the match. The cast throws if IDiagramElementRevision is missing.
            if (abstractRevision != null && abstractRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink")
            {
                return new UseCaseGeneralizationLinkRevision(session, abstractRevision);
            }
            
            // Null covers both a missing revision and an edge of another link kind, including
            // actor generalization.
            return null;
        }
        
        /// <summary>
        /// Gets the revisions by revision time.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">Start time of the revision.</param>
        /// <param name="endRevisionTime">End time of the revision.</param>
        /// <returns>List of revisions for generalization link between use cases.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// Start revision time can't be bigger than end date. - startRevisionTime.
        /// </exception>
        public static IList<UseCaseGeneralizationLinkRevision> GetRevisionsByRevisionTime(this UseCaseGeneralizationLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
            
            IList<UseCaseGeneralizationLinkRevision> revisions = new List<UseCaseGeneralizationLinkRevision>();
            
            // With no underlying instance, the result is an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            
            // Source order is kept. Actor generalization edges and other link kinds are dropped by
            // the exact subtype name. A non-IDiagramElementRevision element makes the enumeration
            // throw.
            foreach (IAbstractDiagramEdgeRevision abstractDiagramEdgeRev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink"))
            {
                // Each wrapper shares the caller's session.
                revisions.Add(new UseCaseGeneralizationLinkRevision(session, abstractDiagramEdgeRev));
            }
            
            // The list may be empty when no matching revision is in range.
            return revisions;
        }
    }
}
