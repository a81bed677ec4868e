namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using Ixtevo.RiaFramework.RiaServices;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    
    /// <summary>
    /// Extension class UseCaseDiagramRevisionExtension.
    /// </summary>
    public static class UseCaseDiagramRevisionExtension
    {
        /// <summary>
        /// Gets revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Revision of diagram.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// RevisionPointId is not set. - revisionPointId.
        /// </exception>
        public static UseCaseDiagramRevision GetRevisionByRevisionPointId(this UseCaseDiagram wrapper, RiaSession session, long revisionPointId)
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
            
            // The lookup goes through the underlying instance. The typed result is built from
            // whatever revision it returns.
            IAbstractDiagramRevision abstractRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            
            // The subtype name must equal this wrapper's full type name exactly, using ordinal,
            // case-sensitive string equality. Renaming or moving the UseCaseDiagram type makes
            // every revision fail this test. The cast throws if the revision does not implement
            // IDiagramElementRevision.
            if (abstractRevision != null && abstractRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                return new UseCaseDiagramRevision(session, abstractRevision);
            }
            
            // Callers get null both when no revision exists and when the revision belongs to
            // another element kind.
            return null;
        }
        
        /// <summary>
        /// Gets the revisions by revision time.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">Start time of the revision.</param>
        /// <param name="endRevisionTime">End time of the revision.</param>
        /// <returns>List of revisions for diagram.</returns>
        /// <exception cref="System.ArgumentException">
        /// DomainEntityWrapper cannot be null - wrapper
        /// or
        /// RiaSession cannot be null - session
        /// or
        /// Start revision time can't be bigger than end date. - startRevisionTime.
        /// </exception>
        public static IList<UseCaseDiagramRevision> GetRevisionsByRevisionTime(this UseCaseDiagram wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
            
            IList<UseCaseDiagramRevision> revisions = new List<UseCaseDiagramRevision>();
            
            // With no underlying instance, the result is an empty list, never null.
            if (wrapper.Instance == null)
            {
                return revisions;
            }
            
            // Revisions keep the order the instance returns them in. Only those whose subtype name
            // matches UseCaseDiagram exactly are kept. Every element must cast to
            // IDiagramElementRevision, or enumeration throws.
            foreach (IAbstractDiagramRevision abstractDiagramRev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))
            {
                // Each wrapper shares the caller's session.
                revisions.Add(new UseCaseDiagramRevision(session, abstractDiagramRev));
            }
            
            // The list may be empty when no revision in the range has the matching subtype.
            return revisions;
        }
    }
}
