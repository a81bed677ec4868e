using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    ///<summary>Extension methods to fetch the revision ones or a list of revisions of UseCaseExtensionPoint</summary>
    public static class UseCaseExtensionPointRevisionExtension
    {
        ///<summary>Get instance of UseCaseExtensionPoint with given revisionpoint</summary>
        ///<param name="wrapper">Instance of UseCaseExtensionPoint</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="revisionPointId">Id of revisionpoint in question</param>
        public static UseCaseExtensionPointRevision GetRevisionByRevisionPointId(this UseCaseExtensionPoint wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero means the revision point is unset and is rejected before any query is sent.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // The underlying element revision can be any domain element kind. Only a revision
            // whose SubtypeName equals this full type name is wrapped, and null is returned for
            // another kind or when no revision exists.
            IDomainElementRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint")
            {
                return new UseCaseExtensionPointRevision(session, revisionByRevisionPointId);
            }
            return null;
        }
        
        ///<summary>Get list of instances of UseCaseExtensionPoint that are within given time range</summary>
        ///<param name="wrapper">Instance of UseCaseExtensionPoint</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="startRevisionTime">Start of revision time range</param>
        ///<param name="endRevisionTime">End of revision time range</param>
        ///<returns>List of revisions of UseCaseExtensionPoint within given range, specifically for this element. Empty list if no revisions were found.</returns>
        public static IList<UseCaseExtensionPointRevision> GetRevisionsByRevisionTime(this UseCaseExtensionPoint wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Start equal to end is accepted. Only an inverted range throws, and the error names
            // startRevisionTime.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // A fresh list on each call, owned by the caller.
            IList<UseCaseExtensionPointRevision> list = new List<UseCaseExtensionPointRevision>();
            // A wrapper without an instance yields an empty list, never null.
            if (wrapper.Instance == null)
            {
                return list;
            }
            // Only revisions of this subtype survive the filter, in the order the query returned
            // them. Each one is wrapped with the session passed in.
            foreach (IDomainElementRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IDomainElementRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint"))
            {
                list.Add(new UseCaseExtensionPointRevision(session, item));
            }
            return list;
        }
    }
}
