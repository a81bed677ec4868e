/*
 * Extension methods that list the history of a ReqIF element starting from one of its revision
 * wrappers. The four public overloads (Specification, ReqIfExchange, RelationGroup, SpecHierarchy)
 * differ only in three things: the subtype name they keep, and the factory that wraps each
 * matching revision. GetRevisions checks the arguments, asks the wrapped instance for its
 * revisions in the time range, drops those of another subtype and wraps the rest. The result is a
 * fresh list in the order the instance returned it.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// The history of a ReqIF element read from one of its revisions (as the history dialogs do
    /// when they are opened on a revision): every revision of the same element in the time range.
    /// </summary>
    public static class ReqIfSupportRevisionHistoryExtension
    {
        public static IList<SpecificationRevision> GetRevisionsByRevisionTime(this SpecificationRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // The instance is read null-safely so that a null wrapper reaches the argument check
            // in GetRevisions instead of throwing a NullReferenceException here.
            return GetRevisions(wrapper, wrapper == null ? null : wrapper.Instance, session, startRevisionTime, endRevisionTime,
                "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification", el => new SpecificationRevision(session, el));
        }

        public static IList<ReqIfExchangeRevision> GetRevisionsByRevisionTime(this ReqIfExchangeRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            return GetRevisions(wrapper, wrapper == null ? null : wrapper.Instance, session, startRevisionTime, endRevisionTime,
                "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange", el => new ReqIfExchangeRevision(session, el));
        }

        public static IList<RelationGroupRevision> GetRevisionsByRevisionTime(this RelationGroupRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            return GetRevisions(wrapper, wrapper == null ? null : wrapper.Instance, session, startRevisionTime, endRevisionTime,
                "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup", el => new RelationGroupRevision(session, el));
        }

        public static IList<SpecHierarchyRevision> GetRevisionsByRevisionTime(this SpecHierarchyRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            return GetRevisions(wrapper, wrapper == null ? null : wrapper.Instance, session, startRevisionTime, endRevisionTime,
                "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy", el => new SpecHierarchyRevision(session, el));
        }

        /// <summary>
        /// Like the element wrappers' GetRevisionsByRevisionTime: revisions of another subtype are
        /// left out, a revision without an instance has no history.
        /// </summary>
        private static IList<TRevision> GetRevisions<TRevision>(object wrapper, IDomainElementRevision instance, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime,
            string subtypeName, Func<IDomainElementRevision, TRevision> createRevision)
        {
            // The checks run in this order: wrapper, session, time range, then instance. A null
            // wrapper therefore throws an ArgumentException (not an ArgumentNullException), while
            // a wrapper without an instance gives an empty list.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed; only a start later than the end is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            // An empty list is returned without querying the session.
            if (instance == null)
            {
                return new List<TRevision>();
            }
            // The subtype filter is an exact, case-sensitive comparison. For example, five
            // revisions in the range of which one has another subtype name give four wrappers.
            // ToList runs the query and creates the wrappers now, not on a later enumeration.
            return instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == subtypeName)
                .Select(createRevision)
                .ToList();
        }
    }
}
