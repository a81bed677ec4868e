using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    ///<summary>Extension methods to fetch the revision ones or a list of revisions of RequirementUseCaseDiagramNode</summary>
    public static class RequirementUseCaseDiagramNodeRevisionExtension
    {
        ///<summary>Get instance of RequirementUseCaseDiagramNode with given revisionpoint</summary>
        ///<param name="wrapper">Instance of RequirementUseCaseDiagramNode</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="revisionPointId">Id of revisionpoint in question</param>
        public static RequirementUseCaseDiagramNodeRevision GetRevisionByRevisionPointId(this RequirementUseCaseDiagramNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero is treated as "no revision point chosen" and rejected, so the query is never
            // sent with it. Negative ids are not checked here.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            IAbstractDiagramNodeRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The underlying query returns the general diagram-node revision, which can belong to
            // other node kinds. Only a revision whose SubtypeName is this exact full type name is
            // wrapped; any other kind gives null, just like a missing revision. The cast is needed
            // because SubtypeName is read through IDiagramElementRevision.
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")
            {
                // The revision is bound to the given session, not to the wrapper's own session.
                return new RequirementUseCaseDiagramNodeRevision(session, revisionByRevisionPointId);
            }
            return null;
        }
        
        ///<summary>Get list of instances of RequirementUseCaseDiagramNode that are within given time range</summary>
        ///<param name="wrapper">Instance of RequirementUseCaseDiagramNode</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="startRevisionTime">Start of revision time range</param>
        ///<param name="endRevisionTime">End of revision time range</param>
        ///<returns>List of revisions of RequirementUseCaseDiagramNode within given range, specifically for this element. Empty list if no revisions were found.</returns>
        public static IList<RequirementUseCaseDiagramNodeRevision> GetRevisionsByRevisionTime(this RequirementUseCaseDiagramNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed, so a single instant is a valid range. Only a
            // start later than the end is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // A new list is built on every call, so a caller can change it freely.
            IList<RequirementUseCaseDiagramNodeRevision> list = new List<RequirementUseCaseDiagramNodeRevision>();
            // If there is no underlying instance, the result is an empty list rather than null, so
            // callers can always iterate over it.
            if (wrapper.Instance == null)
            {
                return list;
            }
            // Revisions of other node kinds in the range are dropped by the SubtypeName filter, so
            // the list can be shorter than what the query returned. The order of the underlying
            // result is kept.
            foreach (IAbstractDiagramNodeRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IAbstractDiagramNodeRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
            {
                list.Add(new RequirementUseCaseDiagramNodeRevision(session, item));
            }
            return list;
        }
    }
}
