using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Extension methods that turn the stored revisions of a GoalOrRelationship into
    /// GoalOrRelationshipRevision objects. Each method checks its arguments before it touches the
    /// store, so a bad call fails before any lookup is made.
    /// </summary>
    public static class GoalOrRelationshipRevisionExtension
    {
        /// <summary>
        ///     Returns revision object of type GoalOrRelationshipRevision by revision point id or null if wrapped entity is not of revisioned type.
        ///     If there is not such revision RevisionNotFoundException will be thrown.
        /// </summary>
        /// <param name="session">Riasession used in method</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="revisionPointId">The id of RevisionPoint of revision</param>
        public static GoalOrRelationshipRevision GetRevisionByRevisionPointId(this GoalOrRelationship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is taken to mean the id was never set. Only zero is rejected, so negative ids
            // go on to the lookup.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // The lookup returns the general dependency revision type. The conflict and demand
            // relationship extensions below ask for this same type, so what comes back is not yet
            // known to be an or-relationship.
            IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The subtype string is the wrapper's full type name, compared exactly, so a rename of
            // the class or its namespace makes every match fail. A null lookup result and a
            // revision of another subtype both end in null, and callers cannot tell those two
            // cases apart.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship")
            {
                return new GoalOrRelationshipRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        ///     Returns list of revisions of type GoalOrRelationshipRevision by revision time between startRevisionTime and endRevisionTime (inclusive).
        ///     If there is no revision for element, no object is being added to list (empty list will be returned). 
        /// </summary>
        /// <param name="session">RiaSession used in method"</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        public static IList<GoalOrRelationshipRevision> GetRevisionsByRevisionTime(this GoalOrRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));

            }

            // Equal start and end times are allowed and select a single instant. Only the start
            // parameter is named in the exception, even though the fault lies in the pair.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            }

            IList<GoalOrRelationshipRevision> allRevisions = new List<GoalOrRelationshipRevision>();
            // With no wrapped instance there is nothing to fetch, so the caller gets the same
            // empty list as when no revision falls in the span.
            if (wrapper.Instance is null)
            {
                return allRevisions;
            }

            // The subtype filter runs in memory over whatever the store returns for the span,
            // keeping only or-relationship revisions. They are added in the order the store yields
            // them, and each one is bound to the session passed in.
            foreach (IDomainDependencyRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship"))
            {
                allRevisions.Add(new GoalOrRelationshipRevision(session, revision));
            }
            return allRevisions;
        }
    }

    /// <summary>
    /// Extension methods for GoalOrLink, the diagram link of an or-relationship. The steps match
    /// the or-relationship methods, but they work on diagram edge revisions.
    /// </summary>
    public static class GoalOrLinkRevisionExtension
    {
        /// <summary>
        ///     Returns revision object of type GoalOrLinkRevision by revision point id or null if wrapped entity is not of revisioned type.
        ///     If there is not such revision RevisionNotFoundException will be thrown.
        /// </summary>
        /// <param name="session">Riasession used in method</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="revisionPointId">The id of RevisionPoint of revision</param>
        public static GoalOrLinkRevision GetRevisionByRevisionPointId(this GoalOrLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero counts as an unset id and is rejected before any lookup. Any other value,
            // negative ones included, is passed on.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // The diagram edge revision type is shared with the conflict and demand links below,
            // so this result still has to be narrowed by subtype.
            IAbstractDiagramEdgeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Only a revision whose subtype is exactly the GoalOrLink full type name is wrapped. A
            // missing revision and a revision of another edge kind both give null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrLink")
            {
                return new GoalOrLinkRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        ///     Returns list of revisions of type GoalOrLinkRevision by revision time between startRevisionTime and endRevisionTime (inclusive).
        ///     If there is no revision for element, no object is being added to list (empty list will be returned). 
        /// </summary>
        /// <param name="session">RiaSession used in method"</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        public static IList<GoalOrLinkRevision> GetRevisionsByRevisionTime(this GoalOrLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));

            }

            // The span is inclusive at both ends, so start may equal end, but it may not come
            // after it.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            }

            IList<GoalOrLinkRevision> allRevisions = new List<GoalOrLinkRevision>();
            // A wrapper with no instance yields an empty list rather than an exception, just as a
            // span with no revisions does.
            if (wrapper.Instance is null)
            {
                return allRevisions;
            }

            // The span query can return links of every edge kind, and this filter keeps only
            // GoalOrLink revisions, in the order they were returned.
            foreach (IAbstractDiagramEdgeRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrLink"))
            {
                allRevisions.Add(new GoalOrLinkRevision(session, revision));
            }
            return allRevisions;
        }
    }

    /// <summary>
    /// Extension methods for GoalOrSharedPart, built on shared edge part revisions and narrowed to
    /// this one part kind by its subtype name.
    /// </summary>
    public static class GoalOrSharedPartRevisionExtension
    {
        /// <summary>
        ///     Returns revision object of type GoalOrSharedPartRevision by revision point id or null if wrapped entity is not of revisioned type.
        ///     If there is not such revision RevisionNotFoundException will be thrown.
        /// </summary>
        /// <param name="session">Riasession used in method</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="revisionPointId">The id of RevisionPoint of revision</param>
        public static GoalOrSharedPartRevision GetRevisionByRevisionPointId(this GoalOrSharedPart wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // An id of zero is treated as not set and fails fast. Nonzero ids, including negative
            // ones, reach the lookup.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // The shared edge part revision type is not specific to or-relationships, so the
            // result is checked by subtype before it is wrapped.
            IAbstractSharedEdgePartRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The literal must match the GoalOrSharedPart full type name character for character.
            // Otherwise, or when nothing is found, the method returns null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart")
            {
                return new GoalOrSharedPartRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        ///     Returns list of revisions of type GoalOrSharedPartRevision by revision time between startRevisionTime and endRevisionTime (inclusive).
        ///     If there is no revision for element, no object is being added to list (empty list will be returned). 
        /// </summary>
        /// <param name="session">RiaSession used in method"</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        public static IList<GoalOrSharedPartRevision> GetRevisionsByRevisionTime(this GoalOrSharedPart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));

            }

            // A start equal to the end is accepted as a one-instant span. A start after the end
            // throws before the store is queried.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            }

            IList<GoalOrSharedPartRevision> allRevisions = new List<GoalOrSharedPartRevision>();
            // No instance means no history to read, so the result is empty instead of an error.
            if (wrapper.Instance is null)
            {
                return allRevisions;
            }

            // Only revisions of the GoalOrSharedPart subtype survive the filter. Each one is
            // wrapped with the caller's session and kept in store order.
            foreach (IAbstractSharedEdgePartRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart"))
            {
                allRevisions.Add(new GoalOrSharedPartRevision(session, revision));
            }
            return allRevisions;
        }
    }

    /// <summary>
    /// Extension methods for GoalOrUniquePart, built on unique edge part revisions and narrowed to
    /// this part kind by its subtype name.
    /// </summary>
    public static class GoalOrUniquePartRevisionExtension
    {
        /// <summary>
        ///     Returns revision object of type GoalOrUniquePartRevision by revision point id or null if wrapped entity is not of revisioned type.
        ///     If there is not such revision RevisionNotFoundException will be thrown.
        /// </summary>
        /// <param name="session">Riasession used in method</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="revisionPointId">The id of RevisionPoint of revision</param>
        public static GoalOrUniquePartRevision GetRevisionByRevisionPointId(this GoalOrUniquePart wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero marks an unset revision point id and is rejected. Every other value goes to the
            // lookup unchanged.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // The unique edge part revision type can carry more than one part kind, so the subtype
            // is checked next.
            IAbstractUniqueEdgePartRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Wrapping happens only on an exact match with the GoalOrUniquePart full type name.
            // Anything else, including a null result, gives null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrUniquePart")
            {
                return new GoalOrUniquePartRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        ///     Returns list of revisions of type GoalOrUniquePartRevision by revision time between startRevisionTime and endRevisionTime (inclusive).
        ///     If there is no revision for element, no object is being added to list (empty list will be returned). 
        /// </summary>
        /// <param name="session">RiaSession used in method"</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        public static IList<GoalOrUniquePartRevision> GetRevisionsByRevisionTime(this GoalOrUniquePart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));

            }

            // The bounds are inclusive, so start equal to end is valid, and only a start after the
            // end is refused.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            }

            IList<GoalOrUniquePartRevision> allRevisions = new List<GoalOrUniquePartRevision>();
            // A wrapper with no instance returns an empty list, the same outcome as a span with no
            // history.
            if (wrapper.Instance is null)
            {
                return allRevisions;
            }

            // This keeps GoalOrUniquePart revisions only, in the order the store returns them, and
            // binds each to the session.
            foreach (IAbstractUniqueEdgePartRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrUniquePart"))
            {
                allRevisions.Add(new GoalOrUniquePartRevision(session, revision));
            }
            return allRevisions;
        }
    }

    /// <summary>
    /// Extension methods for GoalConflictRelationship. They read the same dependency revision type
    /// as the or and demand relationships and separate them by subtype name.
    /// </summary>
    public static class GoalConflictRelationshipRevisionExtension
    {
        /// <summary>
        ///     Returns revision object of type GoalConflictRelationshipRevision by revision point id or null if wrapped entity is not of revisioned type.
        ///     If there is not such revision RevisionNotFoundException will be thrown.
        /// </summary>
        /// <param name="session">Riasession used in method</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="revisionPointId">The id of RevisionPoint of revision</param>
        public static GoalConflictRelationshipRevision GetRevisionByRevisionPointId(this GoalConflictRelationship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero means the id was never set. Only that value is refused here.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // The result could belong to any relationship kind that shares the dependency revision
            // type, so it is not trusted as a conflict relationship until the subtype is checked.
            IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // The match is an exact, case-sensitive comparison with the GoalConflictRelationship
            // full type name. A missing revision or another kind gives null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship")
            {
                return new GoalConflictRelationshipRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        ///     Returns list of revisions of type GoalConflictRelationshipRevision by revision time between startRevisionTime and endRevisionTime (inclusive).
        ///     If there is no revision for element, no object is being added to list (empty list will be returned). 
        /// </summary>
        /// <param name="session">RiaSession used in method"</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        public static IList<GoalConflictRelationshipRevision> GetRevisionsByRevisionTime(this GoalConflictRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));

            }

            // The span includes both ends, and a reversed span throws before any lookup.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            }

            IList<GoalConflictRelationshipRevision> allRevisions = new List<GoalConflictRelationshipRevision>();
            // An element with no instance has no stored history, so an empty list comes back.
            if (wrapper.Instance is null)
            {
                return allRevisions;
            }

            // Or and demand relationship revisions in the same span are dropped here. Only
            // conflict relationships are wrapped, in store order.
            foreach (IDomainDependencyRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship"))
            {
                allRevisions.Add(new GoalConflictRelationshipRevision(session, revision));
            }
            return allRevisions;
        }
    }

    /// <summary>
    /// Extension methods for GoalConflictLink, the diagram link of a conflict relationship, built
    /// on diagram edge revisions.
    /// </summary>
    public static class GoalConflictLinkRevisionExtension
    {
        /// <summary>
        ///     Returns revision object of type GoalConflictLinkRevision by revision point id or null if wrapped entity is not of revisioned type.
        ///     If there is not such revision RevisionNotFoundException will be thrown.
        /// </summary>
        /// <param name="session">Riasession used in method</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="revisionPointId">The id of RevisionPoint of revision</param>
        public static GoalConflictLinkRevision GetRevisionByRevisionPointId(this GoalConflictLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // An id of zero is refused as unset before the store is asked.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // Diagram edge revisions are shared by the or, conflict and demand links, so the kind
            // is settled by the subtype test.
            IAbstractDiagramEdgeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Only an exact GoalConflictLink subtype is wrapped. Any other result, null included,
            // ends in null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictLink")
            {
                return new GoalConflictLinkRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        ///     Returns list of revisions of type GoalConflictLinkRevision by revision time between startRevisionTime and endRevisionTime (inclusive).
        ///     If there is no revision for element, no object is being added to list (empty list will be returned). 
        /// </summary>
        /// <param name="session">RiaSession used in method"</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        public static IList<GoalConflictLinkRevision> GetRevisionsByRevisionTime(this GoalConflictLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));

            }

            // Start may equal end. Start after end throws, with the start parameter named.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            }

            IList<GoalConflictLinkRevision> allRevisions = new List<GoalConflictLinkRevision>();
            // No instance gives an empty list, with no store call made.
            if (wrapper.Instance is null)
            {
                return allRevisions;
            }

            // Links of the other kinds returned for the span are filtered out, and the remaining
            // conflict links keep store order.
            foreach (IAbstractDiagramEdgeRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictLink"))
            {
                allRevisions.Add(new GoalConflictLinkRevision(session, revision));
            }
            return allRevisions;
        }
    }

    /// <summary>
    /// Extension methods for GoalDemandRelationship, sharing the dependency revision type with the
    /// or and conflict relationships.
    /// </summary>
    public static class GoalDemandRelationshipRevisionExtension
    {
        /// <summary>
        ///     Returns revision object of type GoalDemandRelationshipRevision by revision point id or null if wrapped entity is not of revisioned type.
        ///     If there is not such revision RevisionNotFoundException will be thrown.
        /// </summary>
        /// <param name="session">Riasession used in method</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="revisionPointId">The id of RevisionPoint of revision</param>
        public static GoalDemandRelationshipRevision GetRevisionByRevisionPointId(this GoalDemandRelationship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is the unset marker and is rejected. All other ids are passed on.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // The result may be any kind that uses the dependency revision type, so it is narrowed
            // below.
            IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // An exact match with the GoalDemandRelationship full type name is required. Without
            // it, or with no revision, the method returns null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship")
            {
                return new GoalDemandRelationshipRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        ///     Returns list of revisions of type GoalDemandRelationshipRevision by revision time between startRevisionTime and endRevisionTime (inclusive).
        ///     If there is no revision for element, no object is being added to list (empty list will be returned). 
        /// </summary>
        /// <param name="session">RiaSession used in method"</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        public static IList<GoalDemandRelationshipRevision> GetRevisionsByRevisionTime(this GoalDemandRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));

            }

            // Both bounds are inclusive, and a start later than the end is refused.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            }

            IList<GoalDemandRelationshipRevision> allRevisions = new List<GoalDemandRelationshipRevision>();
            // With no instance there is no history, and the caller gets an empty list.
            if (wrapper.Instance is null)
            {
                return allRevisions;
            }

            // Only demand relationship revisions are kept from the span, each wrapped with the
            // session in the order returned.
            foreach (IDomainDependencyRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship"))
            {
                allRevisions.Add(new GoalDemandRelationshipRevision(session, revision));
            }
            return allRevisions;
        }
    }

    /// <summary>
    /// Extension methods for GoalDemandLink, the diagram link of a demand relationship, built on
    /// diagram edge revisions.
    /// </summary>
    public static class GoalDemandLinkRevisionExtension
    {
        /// <summary>
        ///     Returns revision object of type GoalDemandLinkRevision by revision point id or null if wrapped entity is not of revisioned type.
        ///     If there is not such revision RevisionNotFoundException will be thrown.
        /// </summary>
        /// <param name="session">Riasession used in method</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="revisionPointId">The id of RevisionPoint of revision</param>
        public static GoalDemandLinkRevision GetRevisionByRevisionPointId(this GoalDemandLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is refused as an unset id. Other values go straight to the lookup.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            // This shared edge revision type also serves the or and conflict links, so the subtype
            // decides whether it is a demand link.
            IAbstractDiagramEdgeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // Only an exact GoalDemandLink subtype is wrapped. A null result or another edge kind
            // gives null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandLink")
            {
                return new GoalDemandLinkRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        ///     Returns list of revisions of type GoalDemandLinkRevision by revision time between startRevisionTime and endRevisionTime (inclusive).
        ///     If there is no revision for element, no object is being added to list (empty list will be returned). 
        /// </summary>
        /// <param name="session">RiaSession used in method"</param>
        /// <param name="wrapper">DomainEntityWrapper on which the method is called on</param>
        /// <param name="startRevisionTime">Start revision time</param>
        /// <param name="endRevisionTime">End revision time</param>
        public static IList<GoalDemandLinkRevision> GetRevisionsByRevisionTime(this GoalDemandLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));

            }

            // A single-instant span, with start equal to end, is allowed. A reversed span throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            }

            IList<GoalDemandLinkRevision> allRevisions = new List<GoalDemandLinkRevision>();
            // No instance means an empty result, without querying the store.
            if (wrapper.Instance is null)
            {
                return allRevisions;
            }

            // Other link kinds in the span are discarded, and the demand links keep the order the
            // store returned them in.
            foreach (IAbstractDiagramEdgeRevision revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandLink"))
            {
                allRevisions.Add(new GoalDemandLinkRevision(session, revision));
            }
            return allRevisions;
        }
    }

}
