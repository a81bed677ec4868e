/*
 * Presents one revision snapshot of a standard port element as a read-only typed view. It takes a
 * session and an IDomainElementRevision, passes identity, name, stereotype and properties straight
 * through, and reads the RTF description from the element's property list. Each navigable property
 * builds a fresh list of child wrappers on every read. It does this by filtering one of the
 * element's collections (diagram elements, referencing elements, dependencies, servers or clients)
 * by an exact SubtypeName string. The same session is handed to every child wrapper, and it is
 * also used for the queries behind StandardPortParts and Block.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


    /// <summary>
    /// These attributes link the class to the IDomainElementRevision interface it wraps and to the
    /// StandardPort wrapper whose revision it represents.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(StandardPort))]
    public class StandardPortRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session is kept so that child wrappers share it and so that referencing-element and
        /// parent queries can run against it.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Only the constructor sets this, and it rejects null.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Falls back to 0 when no instance is present, rather than throwing.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return (this.Instance != null) ? this.Instance.Id : 0; } }

        /// <summary>
        /// Uses the same zero fallback as Id, so an absent instance reads as version 0.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version { get { return (this.Instance != null) ? this.Instance.Version : 0; } }

        /// <summary>
        /// Returns the wrapped revision object itself, so callers reach the same instance this
        /// wrapper reads from.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /* Element properties */
        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }

        /// <summary>
        /// Passes the wrapped revision's stereotype through unchanged; unlike Id and Version, this
        /// property has no null guard.
        /// </summary>
        [Subsets(typeof (IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

        [Subsets(typeof (IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }
        /* Domain properties */

        public StandardPortRevision(RiaSession session, IDomainElementRevision instance)
        {
            // The arguments are checked before either one is stored, so a failed construction
            // leaves no partially set wrapper behind.
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// The first property whose name is exactly "Description" supplies the value, and it is
        /// declared as RTF text.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                // The result starts as an empty string, so callers never receive null.
                string val = "";
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // If the property is missing or its RTF value is null, the empty string is kept.
                if (prop != null && prop.ValueAsRtf != null) val = prop.ValueAsRtf;
                return val;
            }
        }

        /* Navigable properties */
        [Subsets(typeof (IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortNodeRevision")]
        public virtual IList<StandardPortNodeRevision> StandardPortNodes
        {
            // Only diagram elements that are IAbstractDiagramNodeRevision and whose SubtypeName
            // exactly equals the full StandardPortNode type name are wrapped; all others are
            // skipped.
            get
            {
                // A new list is created on every read, so adding to it does not change the
                // underlying revision.
                IList<StandardPortNodeRevision> coll = new List<StandardPortNodeRevision>();
                if (Instance == null) return coll;
                foreach (IAbstractDiagramNodeRevision domainElementRevision in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode"))
                    coll.Add(new StandardPortNodeRevision(this.RiaSession, domainElementRevision));
                return coll;
            }
        }

        /// <summary>
        /// This navigation has no Subsets attribute, and its elements come from a session query
        /// rather than from a collection on the instance.
        /// </summary>
        public virtual IList<StandardPortPartRevision> StandardPortParts
        {
            get
            {
                IList<StandardPortPartRevision> coll = new List<StandardPortPartRevision>();
                if (Instance == null) return coll;
                // GetReferencingElements runs against the session on each read; results are
                // filtered to IDomainElementRevision with the exact StandardPortPart subtype name.
                foreach (IDomainElementRevision domainElementRevision in Instance.GetReferencingElements(this.RiaSession).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart"))
                    coll.Add(new StandardPortPartRevision(this.RiaSession, domainElementRevision));
                return coll;
            }
        }


        [Subsets(typeof (IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesRelationshipRevision")]
        public virtual IList<StandardPortRealizesRelationshipRevision> ChildStandardPortRealizesRelationships
        {
            get
            {
                IList<StandardPortRealizesRelationshipRevision> coll = new List<StandardPortRealizesRelationshipRevision>();
                if (Instance == null) return coll;
                // Reads from Dependencies. StandardPortRealizesRelationships applies the same
                // subtype filter to Servers instead, so the two lists can differ for the same
                // element.
                foreach (IDomainDependencyRevision domainDependencyRevision in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship"))
                    coll.Add(new StandardPortRealizesRelationshipRevision(this.RiaSession, domainDependencyRevision));
                return coll;
            }
        }

        [Subsets(typeof (IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesRelationshipRevision")]
        public virtual IList<StandardPortUsesRelationshipRevision> ChildStandardPortUsesRelationships
        {
            get
            {
                IList<StandardPortUsesRelationshipRevision> coll = new List<StandardPortUsesRelationshipRevision>();
                if (Instance == null) return coll;
                // This is the same Dependencies filter as above, but it matches the
                // StandardPortUsesRelationship subtype name.
                foreach (IDomainDependencyRevision domainDependencyRevision in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship"))
                    coll.Add(new StandardPortUsesRelationshipRevision(this.RiaSession, domainDependencyRevision));
                return coll;
            }
        }

        [Subsets(typeof (IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual IList<ConnectorRelationshipRevision> ChildConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationshipRevision> coll = new List<ConnectorRelationshipRevision>();
                if (Instance == null) return coll;
                // Connector relationships are drawn from Dependencies here, and from Servers and
                // Clients in the Outgoing and Incoming properties below.
                foreach (IDomainDependencyRevision domainDependencyRevision in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                    coll.Add(new ConnectorRelationshipRevision(this.RiaSession, domainDependencyRevision));
                return coll;
            }
        }

        [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
        public virtual BlockRevision Block
        {
            get
            {
                // A missing instance or a missing parent both produce null here, with no
                // exception.
                var refModelElement = this.Instance?.Parent;
                if (refModelElement == null) return null;
                // A parent that is already a domain element revision is used directly, which skips
                // the query.
                var refValDomainElement = refModelElement as IDomainElementRevision; 
                // Otherwise the parent is queried by its Id together with its
                // ContextRevisionPointId, so the lookup is tied to that revision point.
                if (refValDomainElement == null) refValDomainElement = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, refModelElement.Id, refModelElement.ContextRevisionPointId);
                // Returns null when the query finds nothing or the parent's subtype is not exactly
                // the Block type name; otherwise it returns a new BlockRevision on each read.
                return (refValDomainElement != null && refValDomainElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") ? new BlockRevision(this.RiaSession, refValDomainElement) : null;
            }
        }

        [Subsets(typeof (IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesRelationshipRevision")]
        public virtual IList<StandardPortRealizesRelationshipRevision> StandardPortRealizesRelationships
        {
            get
            {
                IList<StandardPortRealizesRelationshipRevision> coll = new List<StandardPortRealizesRelationshipRevision>();
                if (Instance == null) return coll;
                // Filters Servers by the StandardPortRealizesRelationship subtype name, whereas
                // ChildStandardPortRealizesRelationships filters Dependencies.
                foreach (IDomainDependencyRevision domainDependencyRevision in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship"))
                    coll.Add(new StandardPortRealizesRelationshipRevision(this.RiaSession, domainDependencyRevision));
                return coll;
            }
        }

        [Subsets(typeof (IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesRelationshipRevision")]
        public virtual IList<StandardPortUsesRelationshipRevision> StandardPortUsesRelationships
        {
            get
            {
                IList<StandardPortUsesRelationshipRevision> coll = new List<StandardPortUsesRelationshipRevision>();
                if (Instance == null) return coll;
                // Filters Servers by the StandardPortUsesRelationship subtype name, whereas
                // ChildStandardPortUsesRelationships filters Dependencies.
                foreach (IDomainDependencyRevision domainDependencyRevision in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship"))
                    coll.Add(new StandardPortUsesRelationshipRevision(this.RiaSession, domainDependencyRevision));
                return coll;
            }
        }

        [Subsets(typeof (IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual IList<ConnectorRelationshipRevision> OutgoingConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationshipRevision> coll = new List<ConnectorRelationshipRevision>();
                if (Instance == null) return coll;
                // Outgoing connectors are the ConnectorRelationship entries found in Servers.
                foreach (IDomainDependencyRevision domainDependencyRevision in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                    coll.Add(new ConnectorRelationshipRevision(this.RiaSession, domainDependencyRevision));
                return coll;
            }
        }

        [Subsets(typeof (IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual IList<ConnectorRelationshipRevision> IncomingConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationshipRevision> coll = new List<ConnectorRelationshipRevision>();
                if (Instance == null) return coll;
                // Incoming connectors come from Clients, which mirrors the Servers-based outgoing
                // list; one relationship can appear in both lists if the element's collections
                // contain it on both sides.
                foreach (IDomainDependencyRevision domainDependencyRevision in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                    coll.Add(new ConnectorRelationshipRevision(this.RiaSession, domainDependencyRevision));
                return coll;
            }
        }
    }
}
