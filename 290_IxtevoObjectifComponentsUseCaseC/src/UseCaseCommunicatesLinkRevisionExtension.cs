namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using Ixtevo.RiaFramework.RiaServices;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    
    /// <summary>
    /// Extension class UseCaseCommunicatesLinkRevisionExtension.
    /// </summary>
    public static class UseCaseCommunicatesLinkRevisionExtension
    {
        /// <summary>
        /// Gets revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Revision of use case communicates link.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// RevisionPointId is not set. - revisionPointId.
        /// </exception>
        public static UseCaseCommunicatesLinkRevision GetRevisionByRevisionPointId(this UseCaseCommunicatesLink wrapper, RiaSession session, long revisionPointId)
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
                // Zero means the identifier is unset. Negative values are not rejected here.
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            
            // The lookup goes through the underlying instance and yields a generic edge revision
            // shared by all link kinds.
            IAbstractDiagramEdgeRevision abstractRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            
            // Because the edge revision type is shared, only an exact, case-sensitive match on the
            // full UseCaseCommunicatesLink type name selects this kind. Renaming or moving that
            // type breaks the match. The cast throws if IDiagramElementRevision is missing.
            if (abstractRevision != null && abstractRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink")
            {
                return new UseCaseCommunicatesLinkRevision(session, abstractRevision);
            }
            
            // Null covers both a missing revision and an edge of another link kind.
            return null;
        }
        
        /// <summary>
        /// Gets the revisions by revision time.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">Start time of the revision.</param>
        /// <param name="endRevisionTime">End time of the revision.</param>
        /// <returns>List of revisions for use case communicates link.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// Start revision time can't be bigger than end date. - startRevisionTime.
        /// </exception>
        public static IList<UseCaseCommunicatesLinkRevision> GetRevisionsByRevisionTime(this UseCaseCommunicatesLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
            
            IList<UseCaseCommunicatesLinkRevision> revisions = new List<UseCaseCommunicatesLinkRevision>();
            
            // With no underlying instance, the result is an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            
            // Source order is kept. Edges of other link kinds are filtered out by the exact
            // subtype name. An element without IDiagramElementRevision makes the enumeration
            // throw.
            foreach (IAbstractDiagramEdgeRevision abstractDiagramEdgeRev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink"))
            {
                // Each wrapper shares the caller's session.
                revisions.Add(new UseCaseCommunicatesLinkRevision(session, abstractDiagramEdgeRev));
            }
            
            // The list may be empty when no communicates-link revision lies in the range.
            return revisions;
        }
    }
}
