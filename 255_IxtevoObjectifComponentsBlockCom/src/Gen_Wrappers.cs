/*
 * Two read-only revision wrappers that pass reads through to a domain entity revision held in
 * Instance, alongside the RiaSession used to resolve and wrap related revisions. Navigation
 * getters either follow one reference (semantic element, parent, client, server) or filter an edge
 * collection by its SubtypeName string, then wrap each match in the matching revision wrapper
 * class. A single reference that is missing or has the wrong subtype yields null, and a collection
 * with no matches yields an empty list. A referenced element that does not already implement the
 * expected interface is loaded again through EntityService.QueryEntity using its Id and
 * ContextRevisionPointId. Both constructors demand a non-null session and instance, and every
 * getter builds fresh wrapper objects on each call instead of caching them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;





namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{

    /// <summary>
    /// A wrapper for domain entity revision StandardPortNode.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(StandardPortNode))]
    public class StandardPortNodeRevision : AbstractDomainEntityWrapperRevision
    {

        // Contains the RiaSession containing the domain entity revision of this wrapper.
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the domain entity revision instance, to which the access if delegated.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }

        /// the Id is the persistent identifier of an entity and refers to the global semantic identity of an entity
          [DomainElementInstancePropertyAttribute]
          public long Id
          {
            // Yields 0 instead of throwing when no instance is held; Version below follows the
            // same rule.
            get { return (Instance != null) ? Instance.Id : 0 ; }
          }

        /// the Version is the persistent identifier of an entity version
          [DomainElementInstancePropertyAttribute]
          public long Version
          {
            get { return (Instance != null) ? Instance.Version : 0 ; }
          }

        /// <summary>
        /// Exposes the wrapped node revision as a plain object, so code that only knows the base
        /// wrapper type can still reach the underlying revision.
        /// </summary>
        public override object GetInstance()
        {
          return Instance;
        }


        #region Domain element: StandardPortNodeRevision

        /// Name
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
          // Unlike Id and Version, Name, StereoType and AllProperties read Instance with no null
          // guard; they depend on the constructor having rejected a null instance.
          get { return Instance.Name; }
        }
        /// StereoType
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
          get { return Instance.StereoType; }
        }
        /// AllProperties
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
          // Returns the revision's own read-only collection as is, without copying it or filtering
          // it by subtype.
          get { return Instance.AllProperties; }
        }
        #endregion Domain element: StandardPortNodeRevision

        /// <summary>
        /// Constructor for StandardPortNodeRevision.
        /// </summary>
        /// <param name="session">RiaSession containing the wrapped domain entity revision</param>
        /// <param name="instance">Domain entity revision to wrap</param>
        public StandardPortNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            // Both arguments are checked before either is stored, so a wrapper never exists with
            // only one of them set; the navigation getters below pass RiaSession into every query
            // and every wrapper they create.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = instance;
        }
        #region StereoType Names

        #endregion StereoType Names
        #region Constraint Names

        #endregion Constraint Names
        #region Property Names

        #endregion Property Names

        #region Domain Element
        /// Gets StandardPort (read-only).
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision")]
        public virtual StandardPortRevision StandardPort
        {
            get
            {
                // The as-cast means a node revision that is not an IDiagramElementRevision, or
                // that has no semantic element, makes this property return null instead of
                // throwing.
                IElementRevision element = (Instance as IDiagramElementRevision)?.SemanticElement;
                if (element == null)
                {
                    return null;
                }
                // An element that already implements IDomainElementRevision is used directly;
                // otherwise it is queried again by Id and ContextRevisionPointId, so it is read at
                // the same revision point, e.g. Id 42 in context point 7 is loaded as an
                // IDomainElementRevision for (42, 7).
                IDomainElementRevision candidate = element as IDomainElementRevision;
                if (candidate == null)
                {
                    candidate = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
                    
                }
                // The subtype test is an exact, case-sensitive comparison with the full name of
                // the non-revision wrapper class; a null query result or any other subtype name
                // falls through to null.
                if (candidate != null && candidate.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
                {
                    // A new wrapper is made on every read, so two reads of this property give
                    // distinct objects over the same revision.
                    return new StandardPortRevision(RiaSession, candidate);
                }
                
                return null;
            }
        }


        /// Gets BlockNode (read-only).
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision")]
        public virtual BlockNodeRevision BlockNode
        {
            get
            {
                // BlockNode and InternalBlockDiagram both start from the same Parent; they differ
                // only in the interface they expect the parent to implement and the subtype name
                // they accept.
                IElementRevision element = (Instance as IDiagramElementRevision)?.Parent;
                if (element == null)
                {
                    return null;
                }
                // Here the parent must be an IAbstractDiagramNodeRevision, and the fallback query
                // loads it under that interface so the subtype check reads its SubtypeName.
                IAbstractDiagramNodeRevision candidate = element as IAbstractDiagramNodeRevision;
                if (candidate == null)
                {
                    candidate = RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
                    
                }
                if (candidate != null && candidate.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
                {
                    return new BlockNodeRevision(RiaSession, candidate);
                }
                
                return null;
            }
        }


        /// Gets InternalBlockDiagram (read-only).
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
        public virtual InternalBlockDiagramRevision InternalBlockDiagram
        {
            get
            {
                IElementRevision element = (Instance as IDiagramElementRevision)?.Parent;
                if (element == null)
                {
                    return null;
                }
                // This getter instead expects the parent to be a diagram
                // (IAbstractDiagramRevision), both for the direct cast and for the fallback query.
                IAbstractDiagramRevision candidate = element as IAbstractDiagramRevision;
                if (candidate == null)
                {
                    candidate = RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
                    
                }
                if (candidate != null && candidate.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                {
                    return new InternalBlockDiagramRevision(RiaSession, candidate);
                }
                
                return null;
            }
        }



        /// Gets StandardPortRealizesLinks (read-only).
        public virtual IList<StandardPortRealizesLinkRevision> StandardPortRealizesLinks
        {
            get
            {
                // The list is built fresh on each call, so callers may change it without touching
                // the revision; it is empty rather than null when nothing matches.
                IList<StandardPortRealizesLinkRevision> results = new List<StandardPortRealizesLinkRevision>();

                if (Instance == null)
                {
                    return results;
                }

                // Only outgoing simple edges are searched, and results keep the order of
                // OutgoingSimpleEdges; edges with any other subtype name are skipped.
                foreach (var candidate in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
                {
                    results.Add(new StandardPortRealizesLinkRevision(RiaSession, candidate));
                }
                return results;
            }
        }

        /// Gets StandardPortUsesLinks (read-only).
        public virtual IList<StandardPortUsesLinkRevision> StandardPortUsesLinks
        {
            get
            {
                IList<StandardPortUsesLinkRevision> results = new List<StandardPortUsesLinkRevision>();

                if (Instance == null)
                {
                    return results;
                }

                // Same filtering as the realizes links, but keyed on the uses-link subtype name,
                // so an edge lands in at most one of these two lists.
                foreach (var candidate in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
                {
                    results.Add(new StandardPortUsesLinkRevision(RiaSession, candidate));
                }
                return results;
            }
        }

        /// Gets OutgoingConnectorRelationshipLinks (read-only).
        public virtual IList<ConnectorRelationshipLinkRevision> OutgoingConnectorRelationshipLinks
        {
            get
            {
                IList<ConnectorRelationshipLinkRevision> results = new List<ConnectorRelationshipLinkRevision>();

                if (Instance == null)
                {
                    return results;
                }

                // Connector links are split by direction: this list draws on outgoing edges and
                // the next one on incoming edges, both with the same subtype name.
                foreach (var candidate in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                {
                    results.Add(new ConnectorRelationshipLinkRevision(RiaSession, candidate));
                }
                return results;
            }
        }

        /// Gets IncomingConnectorRelationshipLinks (read-only).
        public virtual IList<ConnectorRelationshipLinkRevision> IncomingConnectorRelationshipLinks
        {
            get
            {
                IList<ConnectorRelationshipLinkRevision> results = new List<ConnectorRelationshipLinkRevision>();

                if (Instance == null)
                {
                    return results;
                }

                // An edge found in both IncomingSimpleEdges and OutgoingSimpleEdges of this node
                // would show up in both connector lists.
                foreach (var candidate in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                {
                    results.Add(new ConnectorRelationshipLinkRevision(RiaSession, candidate));
                }
                return results;
            }
        }



        #endregion Domain Element
    }
    /// <summary>
    /// A wrapper for domain dependency revision StandardPortRealizesRelationship.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(StandardPortRealizesRelationship))]
    public class StandardPortRealizesRelationshipRevision : AbstractDomainEntityWrapperRevision
    {

        // Contains the RiaSession containing the domain entity revision of this wrapper.
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the domain entity revision instance, to which the access if delegated.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        /// the Id is the persistent identifier of an entity and refers to the global semantic identity of an entity
          [DomainElementInstancePropertyAttribute]
          public long Id
          {
            get { return (Instance != null) ? Instance.Id : 0 ; }
          }

        /// the Version is the persistent identifier of an entity version
          [DomainElementInstancePropertyAttribute]
          public long Version
          {
            get { return (Instance != null) ? Instance.Version : 0 ; }
          }

        /// <summary>
        /// Returns the wrapped dependency revision as a plain object for code that works through
        /// the base wrapper type.
        /// </summary>
        public override object GetInstance()
        {
          return Instance;
        }


        #region Domain element: StandardPortRealizesRelationshipRevision

        /// Name
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
          // These delegating reads, like those of the node wrapper, assume Instance is set, which
          // the constructor enforces.
          get { return Instance.Name; }
        }
        /// StereoType
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
          get { return Instance.StereoType; }
        }
        /// AllProperties
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
          get { return Instance.AllProperties; }
        }
        #endregion Domain element: StandardPortRealizesRelationshipRevision

        /// <summary>
        /// Constructor for StandardPortRealizesRelationshipRevision.
        /// </summary>
        /// <param name="session">RiaSession containing the wrapped domain entity revision</param>
        /// <param name="instance">Domain entity revision to wrap</param>
        public StandardPortRealizesRelationshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            // Same argument checks as the node wrapper: a null session or instance throws before
            // anything is stored.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = instance;
        }
        #region StereoType Names

        #endregion StereoType Names
        #region Constraint Names

        #endregion Constraint Names
        #region Property Names

        #endregion Property Names

        #region Domain Element
        /// Gets StandardPortRealizesLinks (read-only).
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision")]
        public virtual IList<StandardPortRealizesLinkRevision> StandardPortRealizesLinks
        {
            get
            {
                IList<StandardPortRealizesLinkRevision> results = new List<StandardPortRealizesLinkRevision>();

                if (Instance == null)
                {
                    return results;
                }

                // DiagramElements is first narrowed with OfType to edge revisions, so non-edge
                // elements are dropped even if their subtype name matched; the remaining edges are
                // then filtered by the realizes-link subtype name.
                foreach (var candidate in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
                {
                    results.Add(new StandardPortRealizesLinkRevision(RiaSession, candidate));
                }
                return results;
            }
        }

        /// Gets ParentStandardPort (read-only).
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision")]
        public virtual StandardPortRevision ParentStandardPort
        {
            get
            {
                // Instance is cast directly to IDependsRelationshipRevision, so a dependency
                // revision that does not implement it throws InvalidCastException here; the ?.
                // only handles a null result of that cast.
                IElementRevision element = ((IDependsRelationshipRevision)Instance)?.Parent;
                if (element == null)
                {
                    return null;
                }
                IDomainElementRevision candidate = element as IDomainElementRevision;
                if (candidate == null)
                {
                    candidate = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
                    
                }
                // Resolution matches the node wrapper's StandardPort getter: use the element as
                // IDomainElementRevision if it already is one, otherwise query it at its revision
                // point, then accept only the StandardPort subtype.
                if (candidate != null && candidate.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
                {
                    return new StandardPortRevision(RiaSession, candidate);
                }
                
                return null;
            }
        }


        /// Gets StandardPort (read-only).
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision")]
        public virtual StandardPortRevision StandardPort
        {
            get
            {
                // StandardPort reads the client end of the dependency and BlockInterface below
                // reads the server end; both ends are resolved the same way as the parent.
                IElementRevision element = ((IDependsRelationshipRevision)Instance)?.ClientElement;
                if (element == null)
                {
                    return null;
                }
                IDomainElementRevision candidate = element as IDomainElementRevision;
                if (candidate == null)
                {
                    candidate = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
                    
                }
                if (candidate != null && candidate.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
                {
                    return new StandardPortRevision(RiaSession, candidate);
                }
                
                return null;
            }
        }


        /// Gets BlockInterface (read-only).
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceRevision")]
        public virtual BlockInterfaceRevision BlockInterface
        {
            get
            {
                IElementRevision element = ((IDependsRelationshipRevision)Instance)?.ServerElement;
                if (element == null)
                {
                    return null;
                }
                IDomainElementRevision candidate = element as IDomainElementRevision;
                if (candidate == null)
                {
                    candidate = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
                    
                }
                // Only a server element whose subtype name is exactly the BlockInterface wrapper
                // name is wrapped; a server element of any other kind gives null.
                if (candidate != null && candidate.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")
                {
                    return new BlockInterfaceRevision(RiaSession, candidate);
                }
                
                return null;
            }
        }

        /// <summary>
        /// Returns the RTF text of the first dependency property named exactly Description; a
        /// missing property or a null RTF value gives an empty string, so this never returns null,
        /// and if several properties share the name only the first is read.
        /// </summary>
        [DomainElementPropertyAttribute]
        [LargeTextFormat("RTF")]
        public string Description
        {
          get { string ds = ""; var p = Instance.DomainDependencyProperties.FirstOrDefault( dp => dp.PropertyName == "Description"); if ( p != null && p.ValueAsRtf != null ) { ds = p.ValueAsRtf; }; return ds; }
        }

        #endregion Domain Element
    }
}
