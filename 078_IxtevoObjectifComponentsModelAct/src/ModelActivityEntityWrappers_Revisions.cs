/*
 * Exposes revision snapshots of activity-diagram elements through two wrapper types:
 * ActivityRegionRevision wraps a diagram region revision, and ActivityLaneNodeReferenceRevision
 * wraps a reference between a lane and a node. Each wrapper keeps the session and the wrapped
 * instance, both set once by the constructor. Navigation properties read the related end from the
 * instance. When that end is not already of the needed revision interface, they load it through
 * EntityService.QueryEntity by Id and ContextRevisionPointId. Most then keep it only if its
 * SubtypeName matches one activity type, and wrap it in a new wrapper that shares the same
 * session; nothing is cached, so each read rebuilds its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions {
    /// <summary>
    /// The attributes pair this wrapper with the region revision interface it wraps and with the
    /// ActivityRegion type it is a revision of.
    /// </summary>
    [ DomainEntityWrapperRevision ( typeof ( IAbstractDiagramRegionRevision ) ), RevisionOfDomainEntityWrapper ( typeof ( ActivityRegion ) ) ]
    public class ActivityRegionRevision : AbstractDomainEntityWrapperRevision {

        /// <summary>
        /// Handed to every wrapper this class creates and to each EntityService query, so objects
        /// reached by navigation use the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The constructor rejects null and the setter is private, so after construction this
        /// always refers to the same wrapped revision.
        /// </summary>
        public IAbstractDiagramRegionRevision Instance { get; private set; }

        [ DomainElementInstanceProperty ( ) ]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
        [ DomainElementInstanceProperty ( ) ]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        /// Returns the wrapped revision object itself, not the wrapper, for callers that need the
        /// underlying entity.
        /// </summary>
        public override object GetInstance ( )
         {
            return Instance;
        }
        [ DomainElementInstanceProperty ( ) ]
        public string Name {
            // Unlike Id and Version there is no null check here; it relies on the constructor
            // having required an instance.
            get { return Instance.Name; }
        }

        /// <summary>
        /// The attribute ties this property to the StereoType member of IElementRevision; the value
        /// comes straight from the instance.
        /// </summary>
        [ Subsets ( typeof ( IElementRevision ), "StereoType" ) ]
        public IStereoTypeRevision StereoType {
            get { return Instance.StereoType; }
        }

        [ Subsets ( typeof ( IElementRevision ), "AllProperties" ) ]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Both arguments are required; a null argument throws ArgumentNullException naming the
        /// parameter.
        /// </summary>
        public ActivityRegionRevision ( RiaSession session, IAbstractDiagramRegionRevision instance ) {
            if ( session == null ) throw new ArgumentNullException ( "session" );
            if ( instance == null ) throw new ArgumentNullException ( "instance" );
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Builds a new list on every read, so changes to it do not affect the instance; it is
        /// empty when no child qualifies.
        /// </summary>
        [ Subsets ( typeof ( IElementRevision ), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityLaneRevision" ) ]
        public virtual IList<ActivityLaneRevision> ActivityLanes {
            get {
                var result = new List<ActivityLaneRevision> ( );
                if ( Instance == null ) return result;
                // OfType drops children that are not lane revisions, and the string comparison is
                // exact and case-sensitive; for example, of three children where two are lanes but
                // only one has the ActivityLane subtype name, the result holds one wrapper.
                var temp = Instance.ChildDiagramElements.OfType<IAbstractDiagramLaneRevision> ( ).Where ( p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane" );
                foreach ( var item in temp )
                    result.Add ( new ActivityLaneRevision ( RiaSession, item ) );
                return result;
            }
        }

        /// <summary>
        /// Navigates upward to the owning diagram, and returns null unless that owner is an
        /// activity diagram.
        /// </summary>
        [ Subsets ( typeof ( IElementRevision ), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision" ) ]
        public virtual ActivityDiagramRevision ActivityDiagram {
            get {                
                // The explicit cast throws InvalidCastException if Instance does not implement
                // IDiagramElementRevision; the ?. operator yields null only when Instance itself
                // is null.
                var otherEnd = ( ( IDiagramElementRevision ) Instance )?.Parent;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as IAbstractDiagramRevision;
                // When the parent is not already typed as a diagram revision, it is reloaded by id
                // at the parent's ContextRevisionPointId, so the result belongs to the same
                // revision point as the parent.
                if ( temp == null ) temp = EntityService.QueryEntity<IAbstractDiagramRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
                // Diagrams of any other subtype, or a failed lookup, fall through to null instead
                // of raising an error.
                if ( temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram" ) {
                    return new ActivityDiagramRevision ( this.RiaSession, temp );
                }
                return null;
            }
        }
    }

    /// <summary>
    /// The attributes pair this wrapper with the lane-node-reference revision interface and with
    /// the ActivityLaneNodeReference type.
    /// </summary>
    [ DomainEntityWrapperRevision ( typeof ( IAbstractDiagramLaneNodeReferenceRevision ) ), RevisionOfDomainEntityWrapper ( typeof ( ActivityLaneNodeReference ) ) ]
    public class ActivityLaneNodeReferenceRevision : AbstractDomainEntityWrapperRevision {

        protected RiaSession RiaSession { get; private set; }
        public IAbstractDiagramLaneNodeReferenceRevision Instance { get; private set; }

        [ DomainElementInstanceProperty ( ) ]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
        [ DomainElementInstanceProperty ( ) ]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }

        public override object GetInstance ( )
         {
            return Instance;
        }

        /// <summary>
        /// Same contract as the region wrapper: a null session or instance throws, and both values
        /// are fixed from then on.
        /// </summary>
        public ActivityLaneNodeReferenceRevision ( RiaSession session, IAbstractDiagramLaneNodeReferenceRevision instance ) {
            if ( session == null ) throw new ArgumentNullException ( "session" );
            if ( instance == null ) throw new ArgumentNullException ( "instance" );
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Returns the semantic element directly when it already has the target revision type;
        /// otherwise it queries by id and revision point. Unlike the node properties, no
        /// SubtypeName filter is applied.
        /// </summary>
        [ Subsets ( typeof ( IDiagramElementRevision ), "SemanticElement" ) ]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityGroupElementReferenceRevision ModelActivityGroupElementReference {
            get {                
                var otherEnd = ( ( IDiagramElementRevision ) Instance )?.SemanticElement;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityGroupElementReferenceRevision;
                if ( temp != null )
                    return temp;
                return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ModelActivityGroupElementReferenceRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
            }
        }

        /// <summary>
        /// Every node property below reads the same AbstractDiagramNode and compares SubtypeName
        /// against a different type name, so for one reference at most one of them returns a
        /// wrapper. Reading several of them can repeat the same EntityService lookup.
        /// </summary>
        public virtual ActivityActionNodeRevision ActivityActionNode {
            get {                
                var otherEnd = Instance?.AbstractDiagramNode;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as IAbstractDiagramNodeRevision;
                if ( temp == null ) temp = EntityService.QueryEntity<IAbstractDiagramNodeRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
                if ( temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode" ) {
                    return new ActivityActionNodeRevision ( this.RiaSession, temp );
                }
                return null;
            }
        }

        /// <summary>
        /// Reads the lane end rather than the node end, and keeps it only when its SubtypeName
        /// names the ActivityLane type.
        /// </summary>
        public virtual ActivityLaneRevision ActivityLane {
            get {                
                var otherEnd = Instance?.AbstractDiagramLane;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as IAbstractDiagramLaneRevision;
                // The fallback query is made at the lane's own ContextRevisionPointId, the same
                // rule used for the node lookups.
                if ( temp == null ) temp = EntityService.QueryEntity<IAbstractDiagramLaneRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
                if ( temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane" ) {
                    return new ActivityLaneRevision ( this.RiaSession, temp );
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a wrapper only when the referenced node's subtype is the fork/join node type;
        /// otherwise it returns null.
        /// </summary>
        public virtual ActivityForkJoinNodeRevision ActivityForkJoinNode {
            get {                
                var otherEnd = Instance?.AbstractDiagramNode;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as IAbstractDiagramNodeRevision;
                if ( temp == null ) temp = EntityService.QueryEntity<IAbstractDiagramNodeRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
                if ( temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode" ) {
                    return new ActivityForkJoinNodeRevision ( this.RiaSession, temp );
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a wrapper only for the decision node subtype; any other node, or none, yields
        /// null.
        /// </summary>
        public virtual ActivityDecisionNodeRevision ActivityDecisionNode {
            get {                
                var otherEnd = Instance?.AbstractDiagramNode;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as IAbstractDiagramNodeRevision;
                if ( temp == null ) temp = EntityService.QueryEntity<IAbstractDiagramNodeRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
                if ( temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode" ) {
                    return new ActivityDecisionNodeRevision ( this.RiaSession, temp );
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a wrapper only for the initial node subtype; any other node, or none, yields
        /// null.
        /// </summary>
        public virtual ActivityInitialNodeRevision ActivityInitialNode {
            get {                
                var otherEnd = Instance?.AbstractDiagramNode;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as IAbstractDiagramNodeRevision;
                if ( temp == null ) temp = EntityService.QueryEntity<IAbstractDiagramNodeRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
                if ( temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode" ) {
                    return new ActivityInitialNodeRevision ( this.RiaSession, temp );
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a wrapper only for the final node subtype, whose name differs from the
        /// flow-final check below.
        /// </summary>
        public virtual ActivityFinalNodeRevision ActivityFinalNode {
            get {                
                var otherEnd = Instance?.AbstractDiagramNode;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as IAbstractDiagramNodeRevision;
                if ( temp == null ) temp = EntityService.QueryEntity<IAbstractDiagramNodeRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
                if ( temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode" ) {
                    return new ActivityFinalNodeRevision ( this.RiaSession, temp );
                }
                return null;
            }
        }

        /// <summary>
        /// Because the comparison is exact, a node of the ActivityFinalNode subtype returns null
        /// here and is returned by ActivityFinalNode instead.
        /// </summary>
        public virtual ActivityFlowFinalNodeRevision ActivityFlowFinalNode {
            get {                
                var otherEnd = Instance?.AbstractDiagramNode;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as IAbstractDiagramNodeRevision;
                if ( temp == null ) temp = EntityService.QueryEntity<IAbstractDiagramNodeRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
                if ( temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode" ) {
                    return new ActivityFlowFinalNodeRevision ( this.RiaSession, temp );
                }
                return null;
            }
        }

        /// <summary>
        /// Returns a wrapper only for the object node subtype; any other node, or none, yields
        /// null.
        /// </summary>
        public virtual ActivityObjectNodeRevision ActivityObjectNode {
            get {                
                var otherEnd = Instance?.AbstractDiagramNode;
                if ( otherEnd == null ) {
                    return null;
                }
                var temp = otherEnd as IAbstractDiagramNodeRevision;
                if ( temp == null ) temp = EntityService.QueryEntity<IAbstractDiagramNodeRevision> ( this.RiaSession, otherEnd.Id, otherEnd.ContextRevisionPointId );
                if ( temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode" ) {
                    return new ActivityObjectNodeRevision ( this.RiaSession, temp );
                }
                return null;
            }
        }
    }
}
