/*
 * Wraps one revision of a domain element as a FlowPortPart and exposes its data and its typed
 * neighbours for reading. The constructor stores the session and the element, and every other
 * member reads that stored element each time it is called, with nothing cached. Single references
 * (FlowPort, BlockAggregation, ReferenceProperty) all follow one path: take the related element,
 * cast it or else load it through EntityService by Id and ContextRevisionPointId, accept it only
 * if its SubtypeName equals the expected full type name, and wrap it in the matching revision
 * class with the same session. Collection getters filter a related list by interface type and
 * exact SubtypeName, and wrap each match in a new list built on every call.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    /// <summary>
    /// Revision implementation of a<see cref="FlowPortPart"/>
    /// </summary>
    /// <seealso cref="Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision" />
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(FlowPortPart))]
    public class FlowPortPartRevision : AbstractDomainEntityWrapperRevision {
        
        /// <summary>
        /// Passed unchanged to every wrapper and EntityService query this class creates, so related
        /// revisions are resolved in the same session as this one.
        /// </summary>
        protected RiaSession RiaSession {get; private set; }
        
        /// <summary>
        /// Assigned only by the constructor, which rejects null; members that dereference it
        /// without a check, such as Name, StereoType and AllProperties, depend on that.
        /// </summary>
        public IDomainElementRevision Instance {get; private set; }
        
        /// <summary>
        /// Yields 0 instead of throwing when Instance is null; Version below does the same.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => (this.Instance != null ? this.Instance.Id : 0);
        
        [DomainElementInstanceProperty]
        public long Version => (this.Instance != null ? this.Instance.Version : 0);
        
        /// <summary>
        /// Get the instance, that this handler is acting on
        /// </summary>
        /// <returns>A <see cref="IDomainElementRevision"/></returns>
        public override object GetInstance() {
            // Returns the wrapped element itself, typed as object, not this wrapper.
            return this.Instance;
        }
        
        [DomainElementInstanceProperty]
        public string Name => this.Instance.Name;
        
        /// <summary>
        /// Passed straight through from the wrapped element, with no SubtypeName check or wrapping.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType => this.Instance.StereoType;
        
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties => this.Instance.AllProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowPortPartRevision"/> class.
        /// </summary>
        /// <param name="session">The current <see cref="RiaSession"/></param>
        /// <param name="instance">The instance, that this handler is acting on</param>
        public FlowPortPartRevision(RiaSession session, IDomainElementRevision instance) {
            // A null session or element throws ArgumentNullException naming the parameter, before
            // either property is set.
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        
        /// <summary>
        /// Gets an optional description for an element
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description {
            get {
                string result = "";
                // FirstOrDefault takes the first property whose PropertyName equals "Description"
                // exactly, with an ordinal, case-sensitive comparison; if several share that name,
                // the later ones are ignored.
                IDomainElementPropertyRevision property = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => (p.PropertyName == "Description"));
                // A missing property and a property whose RTF value is null both leave the empty
                // string, so this getter never returns null.
                if (((property != null) 
                            && (property.ValueAsRtf != null))) {
                    result = property.ValueAsRtf;
                }
                return result;
            }
        }
        
        /// <summary>
        /// Returns the diagram nodes of this FlowPortPart.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartNodeRevision")]
        public virtual System.Collections.Generic.IList<FlowPortPartNodeRevision> FlowPortPartNodes {
            get {
                System.Collections.Generic.IList<FlowPortPartNodeRevision> collection = new System.Collections.Generic.List<FlowPortPartNodeRevision>();
                if ((this.Instance == null)) {
                    return collection;
                }
                // Keeps only diagram elements that implement IAbstractDiagramNodeRevision and
                // whose SubtypeName equals the full FlowPortPartNode type name; a node of any
                // other subtype is skipped, and an empty DiagramElements list gives an empty
                // result.
                foreach (IAbstractDiagramNodeRevision p in this.Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where((IAbstractDiagramNodeRevision p) => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode"))) {
                    // Each read creates new wrappers, so two reads return distinct objects for the
                    // same node.
                    collection.Add(new FlowPortPartNodeRevision(this.RiaSession, p));
                }
                return collection;
            }
        }
        
        /// <summary>
        /// Gibt eine Referenz per Zugang zum übergeordnete Port vom Partport aus.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortRevision")]
        public virtual FlowPortRevision FlowPort {
            get {
                // Null when the element references nothing, and then the getter returns null.
                IElementRevision e = this.Instance?.ReferencedElement;
                if ((e == null)) {
                    return null;
                }
                // The reference may arrive typed only as IElementRevision; if it is not already a
                // domain element revision, it is loaded by its Id at its own
                // ContextRevisionPointId, so the lookup stays at the same revision point.
                IDomainElementRevision d = e as IDomainElementRevision;
                if ((d == null)) {
                    d = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, e.Id, e.ContextRevisionPointId);
                }
                // A query that finds nothing, or a referenced element of any subtype other than
                // FlowPort, gives null rather than an exception.
                if (((d != null) 
                            && (d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort"))) {
                    return new FlowPortRevision(this.RiaSession, d);
                }
                return null;
            }
        }
        
        /// <summary>
        /// Returns the child IConnectorRelationship instances.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual System.Collections.Generic.IList<ConnectorRelationshipRevision> ChildConnectorRelationships {
            get {
                System.Collections.Generic.IList<ConnectorRelationshipRevision> collection = new System.Collections.Generic.List<ConnectorRelationshipRevision>();
                if ((this.Instance == null)) {
                    return collection;
                }
                // Only dependencies of the ConnectorRelationship subtype are kept; dependencies of
                // other subtypes in the same list are dropped.
                foreach (IDomainDependencyRevision p in this.Instance.Dependencies.OfType<IDomainDependencyRevision>().Where((IDomainDependencyRevision p) => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))) {
                    collection.Add(new ConnectorRelationshipRevision(this.RiaSession, p));
                }
                return collection;
            }
        }
        
        /// <summary>
        /// Returns the owning block aggregation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
        public virtual BlockAggregationRevision BlockAggregation {
            get {
                // ReferenceProperty reads Parent as well; since the two getters require different
                // SubtypeName values, at most one of them returns a wrapper for a given parent.
                IElementRevision e = this.Instance?.Parent;
                if ((e == null)) {
                    return null;
                }
                // Here the parent is handled as a dependency revision, not an element revision,
                // and the fallback query asks EntityService for IDomainDependencyRevision by the
                // parent's Id and ContextRevisionPointId.
                IDomainDependencyRevision d = e as IDomainDependencyRevision;
                if ((d == null)) {
                    d = EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, e.Id, e.ContextRevisionPointId);
                }
                if (((d != null) 
                            && (d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"))) {
                    return new BlockAggregationRevision(this.RiaSession, d);
                }
                return null;
            }
        }
        
        /// <summary>
        /// Returns the outgoing IConnectorRelationship instances, i.e. the related FlowPortParts that act as servers.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual System.Collections.Generic.IList<ConnectorRelationshipRevision> OutgoingConnectorRelationships {
            get {
                System.Collections.Generic.IList<ConnectorRelationshipRevision> collection = new System.Collections.Generic.List<ConnectorRelationshipRevision>();
                if ((this.Instance == null)) {
                    return collection;
                }
                // Reads Servers; IncomingConnectorRelationships applies the same filter to
                // Clients, so the two lists differ only in direction.
                foreach (IDomainDependencyRevision p in this.Instance.Servers.OfType<IDomainDependencyRevision>().Where((IDomainDependencyRevision p) => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))) {
                    collection.Add(new ConnectorRelationshipRevision(this.RiaSession, p));
                }
                return collection;
            }
        }
        
        /// <summary>
        /// Returns the incoming IConnectorRelationship instances, i.e. the related FlowPortParts that act as clients.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual System.Collections.Generic.IList<ConnectorRelationshipRevision> IncomingConnectorRelationships {
            get {
                System.Collections.Generic.IList<ConnectorRelationshipRevision> collection = new System.Collections.Generic.List<ConnectorRelationshipRevision>();
                if ((this.Instance == null)) {
                    return collection;
                }
                foreach (IDomainDependencyRevision p in this.Instance.Clients.OfType<IDomainDependencyRevision>().Where((IDomainDependencyRevision p) => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))) {
                    collection.Add(new ConnectorRelationshipRevision(this.RiaSession, p));
                }
                return collection;
            }
        }
        
        /// <summary>
        /// Returns the containing IReferenceProperty of this FlowPortPart
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision")]
        public virtual ReferencePropertyRevision ReferenceProperty {
            get {
                IElementRevision e = this.Instance?.Parent;
                if ((e == null)) {
                    return null;
                }
                // Same resolution as BlockAggregation but cast and queried as
                // IDomainElementRevision; for example, if Parent is a BlockAggregation dependency,
                // the SubtypeName check fails and this returns null.
                IDomainElementRevision d = e as IDomainElementRevision;
                if ((d == null)) {
                    d = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, e.Id, e.ContextRevisionPointId);
                }
                if (((d != null) 
                            && (d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty"))) {
                    return new ReferencePropertyRevision(this.RiaSession, d);
                }
                return null;
            }
        }
    }
}
