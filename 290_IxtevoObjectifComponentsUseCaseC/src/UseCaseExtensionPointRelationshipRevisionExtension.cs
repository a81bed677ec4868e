using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    ///<summary>Extension methods to fetch the revision ones or a list of revisions of UseCaseExtensionPointRelationship</summary>
    public static class UseCaseExtensionPointRelationshipRevisionExtension
    {
        ///<summary>Get instance of UseCaseExtensionPointRelationship with given revisionpoint</summary>
        ///<param name="wrapper">Instance of UseCaseExtensionPointRelationship</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="revisionPointId">Id of revisionpoint in question</param>
        public static UseCaseExtensionPointRelationshipRevision GetRevisionByRevisionPointId(this UseCaseExtensionPointRelationship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A revisionPointId of zero counts as not set and throws before querying.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // Dependency revisions are shared by all relationship kinds. The SubtypeName match
            // keeps only this relationship kind, and every other case returns null.
            IDomainDependencyRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPointRelationship")
            {
                // The wrapper uses the session given by the caller.
                return new UseCaseExtensionPointRelationshipRevision(session, revisionByRevisionPointId);
            }
            return null;
        }
        
        ///<summary>Get list of instances of UseCaseExtensionPointRelationship that are within given time range</summary>
        ///<param name="wrapper">Instance of UseCaseExtensionPointRelationship</param>
        ///<param name="session">Which session to use for sending the query. Mostly (always?) the session that created this wrapper is the right one.</param>
        ///<param name="startRevisionTime">Start of revision time range</param>
        ///<param name="endRevisionTime">End of revision time range</param>
        ///<returns>List of revisions of UseCaseExtensionPointRelationship within given range, specifically for this element. Empty list if no revisions were found.</returns>
        public static IList<UseCaseExtensionPointRelationshipRevision> GetRevisionsByRevisionTime(this UseCaseExtensionPointRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A zero-length range, where start equals end, is valid. Only a start after the end
            // throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // A new list per call, which the caller may modify.
            IList<UseCaseExtensionPointRelationshipRevision> list = new List<UseCaseExtensionPointRelationshipRevision>();
            // With no underlying instance there is nothing to query, so an empty list is returned.
            if (wrapper.Instance == null)
            {
                return list;
            }
            // Dependency revisions of other relationship kinds in the range are filtered out by
            // SubtypeName. The query order is kept.
            foreach (IDomainDependencyRevision item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where((IDomainDependencyRevision el) => el.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPointRelationship"))
            {
                list.Add(new UseCaseExtensionPointRelationshipRevision(session, item));
            }
            return list;
        }
    }
}
