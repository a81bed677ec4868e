using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    ///<summary>Extension methods to fetch the revision ones or a list of revisions of RepresentsLink</summary>
    public static class RepresentsLinkRevisionExtension
    {
        ///<summary>Get instance of RepresentsLink with given revisionpoint</summary>
        ///<param name="wrapper">Instance of RepresentsLink</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="revisionPointId">Id of revisionpoint in question</param>
        public static RepresentsLinkRevision GetRevisionByRevisionPointId(this RepresentsLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A zero id is treated as unset and rejected.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // Edge revisions are shared by all link kinds. The cast to IDiagramElementRevision
            // gives access to SubtypeName, and only RepresentsLink is wrapped, with null returned
            // otherwise.
            IAbstractDiagramEdgeRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink")
            {
                return new RepresentsLinkRevision(session, revisionByRevisionPointId);
            }
            return null;
        }
        
        ///<summary>Get list of instances of RepresentsLink that are within given time range</summary>
        ///<param name="wrapper">Instance of RepresentsLink</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="startRevisionTime">Start of revision time range</param>
        ///<param name="endRevisionTime">End of revision time range</param>
        ///<returns>List of revisions of RepresentsLink within given range, specifically for this element. Empty list if no revisions were found.</returns>
        public static IList<RepresentsLinkRevision> GetRevisionsByRevisionTime(this RepresentsLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // start == end is allowed. An inverted range throws, naming startRevisionTime.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // Created anew on each call and owned by the caller.
            IList<RepresentsLinkRevision> list = new List<RepresentsLinkRevision>();
            // A missing instance yields an empty list rather than null.
            if (wrapper.Instance == null)
            {
                return list;
            }
            // Only RepresentsLink edge revisions are kept, in query order, each wrapped with the
            // given session.
            foreach (IAbstractDiagramEdgeRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IAbstractDiagramEdgeRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink"))
            {
                list.Add(new RepresentsLinkRevision(session, item));
            }
            return list;
        }
    }
}
