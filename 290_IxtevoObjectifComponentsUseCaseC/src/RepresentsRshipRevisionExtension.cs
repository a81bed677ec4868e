using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    ///<summary>Extension methods to fetch the revision ones or a list of revisions of RepresentsRship</summary>
    public static class RepresentsRshipRevisionExtension
    {
        ///<summary>Get instance of RepresentsRship with given revisionpoint</summary>
        ///<param name="wrapper">Instance of RepresentsRship</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="revisionPointId">Id of revisionpoint in question</param>
        public static RepresentsRshipRevision GetRevisionByRevisionPointId(this RepresentsRship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero is the "not set" value for the revision point and is rejected.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // The dependency revision may be of any relationship kind. Only a RepresentsRship
            // subtype match is wrapped, and a missing revision or other kind gives null.
            IDomainDependencyRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship")
            {
                return new RepresentsRshipRevision(session, revisionByRevisionPointId);
            }
            return null;
        }
        
        ///<summary>Get list of instances of RepresentsRship that are within given time range</summary>
        ///<param name="wrapper">Instance of RepresentsRship</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="startRevisionTime">Start of revision time range</param>
        ///<param name="endRevisionTime">End of revision time range</param>
        ///<returns>List of revisions of RepresentsRship within given range, specifically for this element. Empty list if no revisions were found.</returns>
        public static IList<RepresentsRshipRevision> GetRevisionsByRevisionTime(this RepresentsRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A range with equal start and end is accepted. Only start after end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // A fresh list per call, which the caller owns.
            IList<RepresentsRshipRevision> list = new List<RepresentsRshipRevision>();
            // An empty list, not null, is returned when there is no instance.
            if (wrapper.Instance == null)
            {
                return list;
            }
            // Keeps only RepresentsRship revisions, preserving query order, each bound to the
            // caller's session.
            foreach (IDomainDependencyRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IDomainDependencyRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship"))
            {
                list.Add(new RepresentsRshipRevision(session, item));
            }
            return list;
        }
    }
}
