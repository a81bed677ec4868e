using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    ///<summary>Extension methods to fetch the revision ones or a list of revisions of NeedsRship</summary>
    public static class NeedsRshipRevisionExtension
    {
        ///<summary>Get instance of NeedsRship with given revisionpoint</summary>
        ///<param name="wrapper">Instance of NeedsRship</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="revisionPointId">Id of revisionpoint in question</param>
        public static NeedsRshipRevision GetRevisionByRevisionPointId(this NeedsRship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero is taken as an unset revision point and throws.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // Dependency revisions cover every relationship kind. The result is wrapped only when
            // SubtypeName is exactly NeedsRship, and null is returned otherwise.
            IDomainDependencyRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship")
            {
                return new NeedsRshipRevision(session, revisionByRevisionPointId);
            }
            return null;
        }
        
        ///<summary>Get list of instances of NeedsRship that are within given time range</summary>
        ///<param name="wrapper">Instance of NeedsRship</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="startRevisionTime">Start of revision time range</param>
        ///<param name="endRevisionTime">End of revision time range</param>
        ///<returns>List of revisions of NeedsRship within given range, specifically for this element. Empty list if no revisions were found.</returns>
        public static IList<NeedsRshipRevision> GetRevisionsByRevisionTime(this NeedsRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // start == end is a valid single-instant range. Only an inverted range throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // A new list each call, free for the caller to change.
            IList<NeedsRshipRevision> list = new List<NeedsRshipRevision>();
            // With no underlying instance the method returns an empty list instead of querying.
            if (wrapper.Instance == null)
            {
                return list;
            }
            // Other relationship kinds in the time range are dropped. Result order follows the
            // query.
            foreach (IDomainDependencyRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IDomainDependencyRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship"))
            {
                list.Add(new NeedsRshipRevision(session, item));
            }
            return list;
        }
    }
}
