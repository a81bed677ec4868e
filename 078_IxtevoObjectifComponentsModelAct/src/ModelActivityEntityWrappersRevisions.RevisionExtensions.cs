/*
 * Turns revision records of seven activity-diagram wrapper types into typed revision proxies bound
 * to a session. Each static class extends one wrapper type with the same pair of methods. One
 * looks up a revision point ID and returns one proxy or null. The other looks up a time range and
 * returns a list. Both validate their arguments, then ask the wrapper's Instance for raw revision
 * records and keep only records whose SubtypeName equals the wrapper's own full type name. Each
 * kept record is wrapped in a new proxy built from the caller's session. The classes hold no state
 * of their own.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions {
    
    
    /// <summary>
    /// Extension methods for ActivityRegion wrappers; the Instance's revision queries return
    /// IAbstractDiagramRegionRevision records, which are wrapped as ActivityRegionRevision proxies.
    /// </summary>
    public static class ActivityRegionRevisionExtension {
        
        /// <summary>
        /// Returns the ActivityRegion revision stored at one revision point, or null when the
        /// lookup finds nothing or finds a record of another subtype. Arguments are checked in the
        /// order wrapper, session, ID, so a call with every argument invalid reports "wrapper"
        /// first.
        /// </summary>
        public static ActivityRegionRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only zero counts as an unset ID; negative values pass this check and go on to the
            // lookup unchanged.
            if ((revisionPointId == 0)) {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // The search itself is delegated to the wrapped entity; this method adds only
            // validation, the subtype filter and the wrapping.
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRegionRevision revisionElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A found record must also name this exact wrapper type. String == is an ordinal,
            // case-sensitive comparison, and the two literal pieces join at compile time into the
            // full type name. For example, a record whose SubtypeName ends in ".ActivityRegion"
            // yields a proxy, while one ending in ".ActivityLaneNodeReference" yields null, just
            // as a missing record does.
            if (((revisionElement != null) 
                        && (revisionElement.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.Ac" +
                    "tivityRegion"))) {
                // A new proxy is built on each call, so two calls for the same revision point
                // return two distinct objects over the same session.
                return new ActivityRegionRevision(session, revisionElement);
            }
            return null;
        }
        
        /// <summary>
        /// Collects the ActivityRegion revisions that the Instance's own time query returns for the
        /// range, keeping that query's order. The result is never null: it is an empty list when
        /// Instance is null or when no record has the right subtype.
        /// </summary>
        public static System.Collections.Generic.IList<ActivityRegionRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only a start strictly later than the end throws, so a start equal to the end passes,
            // while a start one tick after the end is rejected. The exception names
            // startRevisionTime as the faulty argument.
            if ((startRevisionTime > endRevisionTime)) {
                throw new System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            // Prepare resulting revision entity proxies
            System.Collections.Generic.IList<ActivityRegionRevision> proxyList = new System.Collections.Generic.List<ActivityRegionRevision>();
            // A wrapper with no underlying entity is treated as having no revisions, so an empty
            // list comes back instead of an exception. The list is created before this check so
            // that both exits return a fresh, mutable List.
            if ((wrapper.Instance == null)) {
                return proxyList;
            }
            // Create revision entity proxies
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRegionRevision> revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers" +
                        ".ActivityRegion"));
            // Where is lazy, so records are tested against the subtype name only as this loop
            // pulls them. Example: three records with subtypes ActivityRegion,
            // ActivityLaneNodeReference and ActivityRegion give a list of two proxies, in that
            // order.
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRegionRevision revision in revisionList) {
                proxyList.Add(new ActivityRegionRevision(session, revision));
            }
            return proxyList;
        }
    }
    
    /// <summary>
    /// Extension methods for ActivityLaneNodeReference wrappers; here the Instance yields
    /// IAbstractDiagramLaneNodeReferenceRevision records, and the same validate, filter and wrap
    /// steps as the region class produce ActivityLaneNodeReferenceRevision proxies.
    /// </summary>
    public static class ActivityLaneNodeReferenceRevisionExtension {
        
        /// <summary>
        /// Looks up one lane node reference revision by revision point and returns a proxy, or null
        /// when no record is found or its subtype differs.
        /// </summary>
        public static ActivityLaneNodeReferenceRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero is the one rejected ID value; any other long, including negative ones, is
            // handed to the Instance.
            if ((revisionPointId == 0)) {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramLaneNodeReferenceRevision revisionElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Both conditions must hold. The null test comes first, so SubtypeName is never read
            // on a missing record.
            if (((revisionElement != null) 
                        && (revisionElement.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.Ac" +
                    "tivityLaneNodeReference"))) {
                return new ActivityLaneNodeReferenceRevision(session, revisionElement);
            }
            return null;
        }
        
        /// <summary>
        /// Returns the lane node reference revisions in the time range as a new list of proxies.
        /// The list is empty rather than null when Instance is null or nothing in the range has
        /// this subtype.
        /// </summary>
        public static System.Collections.Generic.IList<ActivityLaneNodeReferenceRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // The range check happens before the Instance is examined, so a reversed range throws
            // even for a wrapper with no underlying entity.
            if ((startRevisionTime > endRevisionTime)) {
                throw new System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            // Prepare resulting revision entity proxies
            System.Collections.Generic.IList<ActivityLaneNodeReferenceRevision> proxyList = new System.Collections.Generic.List<ActivityLaneNodeReferenceRevision>();
            // An empty list is returned here without querying anything.
            if ((wrapper.Instance == null)) {
                return proxyList;
            }
            // Create revision entity proxies
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramLaneNodeReferenceRevision> revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers" +
                        ".ActivityLaneNodeReference"));
            // Each record that passes the filter gets its own proxy, all sharing the session
            // passed in by the caller.
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramLaneNodeReferenceRevision revision in revisionList) {
                proxyList.Add(new ActivityLaneNodeReferenceRevision(session, revision));
            }
            return proxyList;
        }
    }
    
    /// <summary>
    /// Extension methods for ActivityForkJoinNode wrappers. The Instance returns
    /// IAbstractDiagramNodeRevision, the same record interface used by the decision, initial,
    /// final, flow-final and object node classes below. The static type cannot tell these kinds
    /// apart, so the SubtypeName check is what separates them.
    /// </summary>
    public static class ActivityForkJoinNodeRevisionExtension {
        
        /// <summary>
        /// Returns the fork/join node revision at a revision point, or null when the record there
        /// is missing or belongs to another node subtype, such as a decision node.
        /// </summary>
        public static ActivityForkJoinNodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // A revisionPointId of zero throws instead of returning null, so callers must tell "no
            // point chosen" apart from "no revision at this point".
            if ((revisionPointId == 0)) {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revisionElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A node revision of any other subtype is discarded here and reported as null.
            if (((revisionElement != null) 
                        && (revisionElement.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.Ac" +
                    "tivityForkJoinNode"))) {
                return new ActivityForkJoinNodeRevision(session, revisionElement);
            }
            return null;
        }
        
        /// <summary>
        /// Lists the fork/join node revisions in the time range as proxies, leaving out revisions
        /// of other node kinds that the Instance's query may return.
        /// </summary>
        public static System.Collections.Generic.IList<ActivityForkJoinNodeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Range validation comes after the wrapper and session checks, so a null session with
            // a reversed range reports the session.
            if ((startRevisionTime > endRevisionTime)) {
                throw new System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            // Prepare resulting revision entity proxies
            System.Collections.Generic.IList<ActivityForkJoinNodeRevision> proxyList = new System.Collections.Generic.List<ActivityForkJoinNodeRevision>();
            // A null Instance ends the call here with the empty list built just above.
            if ((wrapper.Instance == null)) {
                return proxyList;
            }
            // Create revision entity proxies
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision> revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers" +
                        ".ActivityForkJoinNode"));
            // Example: if the query returns a fork/join node record and a decision node record,
            // only the first passes the filter, and the list holds one proxy.
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revision in revisionList) {
                proxyList.Add(new ActivityForkJoinNodeRevision(session, revision));
            }
            return proxyList;
        }
    }
    
    /// <summary>
    /// Extension methods for ActivityDecisionNode wrappers, producing ActivityDecisionNodeRevision
    /// proxies from IAbstractDiagramNodeRevision records whose subtype names the decision node
    /// wrapper.
    /// </summary>
    public static class ActivityDecisionNodeRevisionExtension {
        
        /// <summary>
        /// Returns the decision node revision at the given revision point, or null when none is
        /// found or the found record is of another subtype.
        /// </summary>
        public static ActivityDecisionNodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            if ((revisionPointId == 0)) {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revisionElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The literal must equal the decision node wrapper's full type name; a record stored
            // under another node subtype's name gives null here.
            if (((revisionElement != null) 
                        && (revisionElement.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.Ac" +
                    "tivityDecisionNode"))) {
                return new ActivityDecisionNodeRevision(session, revisionElement);
            }
            return null;
        }
        
        /// <summary>
        /// Lists the decision node revisions in the range as a fresh list. Callers may change it,
        /// since the Instance's records are only read.
        /// </summary>
        public static System.Collections.Generic.IList<ActivityDecisionNodeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Start equal to end is allowed, so a zero-length range is queried as it stands.
            if ((startRevisionTime > endRevisionTime)) {
                throw new System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            // Prepare resulting revision entity proxies
            System.Collections.Generic.IList<ActivityDecisionNodeRevision> proxyList = new System.Collections.Generic.List<ActivityDecisionNodeRevision>();
            if ((wrapper.Instance == null)) {
                return proxyList;
            }
            // Create revision entity proxies
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision> revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers" +
                        ".ActivityDecisionNode"));
            // Proxies are added in the order the filtered records arrive.
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revision in revisionList) {
                proxyList.Add(new ActivityDecisionNodeRevision(session, revision));
            }
            return proxyList;
        }
    }
    
    /// <summary>
    /// Extension methods for ActivityInitialNode wrappers, built the same way as the other node
    /// classes but matching the initial node wrapper's type name.
    /// </summary>
    public static class ActivityInitialNodeRevisionExtension {
        
        /// <summary>
        /// Returns the initial node revision at a revision point, or null when no record is found
        /// or its subtype is not the initial node wrapper.
        /// </summary>
        public static ActivityInitialNodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // The ID check runs after the wrapper and session checks, so a zero ID is only
            // reported once both of those are non-null.
            if ((revisionPointId == 0)) {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revisionElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (((revisionElement != null) 
                        && (revisionElement.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.Ac" +
                    "tivityInitialNode"))) {
                return new ActivityInitialNodeRevision(session, revisionElement);
            }
            return null;
        }
        
        /// <summary>
        /// Returns the initial node revisions in the range as proxies; the list is empty, not null,
        /// when nothing matches.
        /// </summary>
        public static System.Collections.Generic.IList<ActivityInitialNodeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            if ((startRevisionTime > endRevisionTime)) {
                throw new System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            // Prepare resulting revision entity proxies
            System.Collections.Generic.IList<ActivityInitialNodeRevision> proxyList = new System.Collections.Generic.List<ActivityInitialNodeRevision>();
            if ((wrapper.Instance == null)) {
                return proxyList;
            }
            // Create revision entity proxies
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision> revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers" +
                        ".ActivityInitialNode"));
            // Each matching record becomes a new proxy over the caller's session; nothing is
            // cached between calls.
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revision in revisionList) {
                proxyList.Add(new ActivityInitialNodeRevision(session, revision));
            }
            return proxyList;
        }
    }
    
    /// <summary>
    /// Extension methods for ActivityFinalNode wrappers, producing ActivityFinalNodeRevision
    /// proxies.
    /// </summary>
    public static class ActivityFinalNodeRevisionExtension {
        
        /// <summary>
        /// Returns the final node revision at a revision point, or null.
        /// </summary>
        public static ActivityFinalNodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            if ((revisionPointId == 0)) {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revisionElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The match is whole-string equality, not a suffix or contains test. A record named
            // for the flow final node wrapper therefore never matches here, even though both type
            // names end in "FinalNode".
            if (((revisionElement != null) 
                        && (revisionElement.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.Ac" +
                    "tivityFinalNode"))) {
                return new ActivityFinalNodeRevision(session, revisionElement);
            }
            return null;
        }
        
        /// <summary>
        /// Lists the final node revisions in the range; records of the flow final node subtype are
        /// left out.
        /// </summary>
        public static System.Collections.Generic.IList<ActivityFinalNodeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            if ((startRevisionTime > endRevisionTime)) {
                throw new System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            // Prepare resulting revision entity proxies
            System.Collections.Generic.IList<ActivityFinalNodeRevision> proxyList = new System.Collections.Generic.List<ActivityFinalNodeRevision>();
            // An empty list is returned when there is no underlying entity, with no query issued.
            if ((wrapper.Instance == null)) {
                return proxyList;
            }
            // Create revision entity proxies
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision> revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers" +
                        ".ActivityFinalNode"));
            // Only records that passed the exact name test reach this loop.
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revision in revisionList) {
                proxyList.Add(new ActivityFinalNodeRevision(session, revision));
            }
            return proxyList;
        }
    }
    
    /// <summary>
    /// Extension methods for ActivityFlowFinalNode wrappers, producing
    /// ActivityFlowFinalNodeRevision proxies.
    /// </summary>
    public static class ActivityFlowFinalNodeRevisionExtension {
        
        /// <summary>
        /// Returns the flow final node revision at a revision point, or null when none is found or
        /// its subtype differs.
        /// </summary>
        public static ActivityFlowFinalNodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            if ((revisionPointId == 0)) {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revisionElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Exact equality keeps this apart from the ActivityFinalNode subtype, whose name is
            // contained in this one.
            if (((revisionElement != null) 
                        && (revisionElement.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.Ac" +
                    "tivityFlowFinalNode"))) {
                return new ActivityFlowFinalNodeRevision(session, revisionElement);
            }
            return null;
        }
        
        /// <summary>
        /// Lists the flow final node revisions in the range as proxies, in query order.
        /// </summary>
        public static System.Collections.Generic.IList<ActivityFlowFinalNodeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Start and end are compared as DateTime values; a start later than the end throws
            // before any query runs.
            if ((startRevisionTime > endRevisionTime)) {
                throw new System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            // Prepare resulting revision entity proxies
            System.Collections.Generic.IList<ActivityFlowFinalNodeRevision> proxyList = new System.Collections.Generic.List<ActivityFlowFinalNodeRevision>();
            if ((wrapper.Instance == null)) {
                return proxyList;
            }
            // Create revision entity proxies
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision> revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers" +
                        ".ActivityFlowFinalNode"));
            // Each kept record is wrapped with the same session passed to this method.
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revision in revisionList) {
                proxyList.Add(new ActivityFlowFinalNodeRevision(session, revision));
            }
            return proxyList;
        }
    }
    
    /// <summary>
    /// Extension methods for ActivityObjectNode wrappers, matching records named for the object
    /// node wrapper and producing ActivityObjectNodeRevision proxies.
    /// </summary>
    public static class ActivityObjectNodeRevisionExtension {
        
        /// <summary>
        /// Returns the object node revision at a revision point, or null when the lookup finds
        /// nothing or a record of another node subtype.
        /// </summary>
        public static ActivityObjectNodeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            if ((revisionPointId == 0)) {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revisionElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The null test guards the SubtypeName read; only a record named for the object node
            // wrapper gets past it.
            if (((revisionElement != null) 
                        && (revisionElement.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.Ac" +
                    "tivityObjectNode"))) {
                return new ActivityObjectNodeRevision(session, revisionElement);
            }
            return null;
        }
        
        /// <summary>
        /// Lists the object node revisions in the range as new proxies; the list is empty, not
        /// null, when Instance is null or nothing matches.
        /// </summary>
        public static System.Collections.Generic.IList<ActivityObjectNodeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            if ((startRevisionTime > endRevisionTime)) {
                throw new System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            // Prepare resulting revision entity proxies
            System.Collections.Generic.IList<ActivityObjectNodeRevision> proxyList = new System.Collections.Generic.List<ActivityObjectNodeRevision>();
            if ((wrapper.Instance == null)) {
                return proxyList;
            }
            // Create revision entity proxies
            System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision> revisionList = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers" +
                        ".ActivityObjectNode"));
            // Example: two object node records and one initial node record from the query give a
            // list of two proxies.
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision revision in revisionList) {
                proxyList.Add(new ActivityObjectNodeRevision(session, revision));
            }
            return proxyList;
        }
    }
}
