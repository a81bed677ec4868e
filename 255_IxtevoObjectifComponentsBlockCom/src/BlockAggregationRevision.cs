/*
 * Presents one revision of a domain dependency as a read-only, typed view of a block aggregation
 * between a container block and a part block. The constructor takes a session and the underlying
 * dependency revision, and every getter reads from that held instance; no member writes to it.
 * Identity and element fields are passed straight through. Named dependency properties are looked
 * up by property name and fall back to an empty string or false. Related elements are filtered by
 * exact subtype name and wrapped in typed revision classes that get the same session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions

{
    /// <summary>
    /// CSDL Description of 'Objectif.Components.BlockComponent/Block':
    /// Element specification 'The specification of a block'
    /// This domain element is 'dependency-independent'.
    /// 
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(BlockAggregation))]
    public class BlockAggregationRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session given to the constructor; it is handed on to every wrapper this class
        /// creates and to the entity queries in the single-block getters, so all of them work in
        /// the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped dependency revision, set only in the constructor; every property of this
        /// class reads from it.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }
        #region RiaServices
        #region Domain-Element Properties
        /// <summary>
        /// Domain-Element Property 'Id'
        ///     Description      : 'The unique Identifier of the entitys'      
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // If no instance is held, Id is 0 and no exception is thrown; Version below
                // follows the same rule.
                if (Instance == null) return 0;
                return Instance.Id;
            }
        }
        /// <summary>
        /// Domain-Element Property 'Version'
        ///     Description      : 'The version of a element.'      
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance == null) return 0;
                return Instance.Version;
            }
        }
        #endregion

        #region Old
        /// <summary>
        /// Returns the wrapped dependency revision itself as object, through the base class's
        /// override point.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        #endregion //Old

        #region Element Properties
        /// <summary>
        /// Element Property 'Name'
        ///     Description      : 'The name of the element.'      
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            // Forwarded straight from the instance with no null guard or default, unlike Id and
            // Version.
            get { return Instance.Name; }
        }
        #endregion //Element Properties

        #region Element Subsets
        /// <summary>
        /// Reference 'StereoType'
        ///     Description      : 'Reference a Stereotype'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            // Returns the instance's stereotype revision as it is, without wrapping it in a typed
            // class.
            get { return Instance.StereoType; }
        }
        /// <summary>
        /// Reference 'AllProperties'
        ///     Description      : 'all Properties of an Element'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            // Returns the instance's own read-only collection as it is, not a copy built here.
            get { return Instance.AllProperties; }
        }

        #endregion Element Subsets

        /// <summary>
        /// Both arguments are checked before either is stored, so a failed check leaves no partly
        /// set object; the exception names the parameter, "session" or "instance".
        /// </summary>
        public BlockAggregationRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;

            Instance = instance;
        }

        #region Domain-Dependency Properties
        /// <summary>
        /// Domain-Dependency Property 'ContainerRoleName'
        ///     Description      : 'Name of the attribute of the container from which the element depends.'
        /// </summary>
        [DomainElementProperty]
        public string ContainerRoleName
        {   
            get
            {
                // The default returned when no property has this name or its string value is null,
                // so callers get "" and never null.
                string ret = "";
                	
                // Finds the first property whose PropertyName equals "ContainerRoleName" exactly,
                // using C# ordinal, case-sensitive string comparison. If several have that name,
                // only the first in the collection's order counts. For example, an entry
                // "ContainerRoleName" with ValueAsString "owner" gives "owner"; an entry
                // "containerRoleName" is not matched and gives "".
                IDomainDependencyPropertyRevision property = Instance.DomainDependencyProperties.FirstOrDefault(p => { return p.PropertyName == "ContainerRoleName"; });
                // A matching property with a null string value is treated the same as no property
                // at all.
                if (property != null && property.ValueAsString != null)
                {
                    ret = property.ValueAsString;
                }
        
                return ret; 
            }
        }
        /// <summary>
        /// Domain-Dependency Property 'ContainerCardinality'
        ///     Description      : 'The Cardinality in interpret from view from the container.'
        /// </summary>
        [DomainElementProperty]
        public string ContainerCardinality
        {   
            get
            {
                string ret = "";
                	
                // Same lookup as ContainerRoleName but keyed on "ContainerCardinality". The value
                // is returned as the raw string, with no parsing or checking of its format.
                IDomainDependencyPropertyRevision property = Instance.DomainDependencyProperties.FirstOrDefault(p => { return p.PropertyName == "ContainerCardinality"; });
                if (property != null && property.ValueAsString != null)
                {
                    ret = property.ValueAsString;
                }
        
                return ret; 
            }
        }
        /// <summary>
        /// Domain-Dependency Property 'PartRoleName'
        ///     Description      : 'Name of the attribute of the part from which the element depends.'
        /// </summary>
        [DomainElementProperty]
        public string PartRoleName
        {   
            get
            {
                string ret = "";
                	
                // Lookup keyed on "PartRoleName"; the value comes from the part side of the
                // dependency, while ContainerRoleName comes from the container side.
                IDomainDependencyPropertyRevision property = Instance.DomainDependencyProperties.FirstOrDefault(p => { return p.PropertyName == "PartRoleName"; });
                if (property != null && property.ValueAsString != null)
                {
                    ret = property.ValueAsString;
                }
        
                return ret; 
            }
        }
        /// <summary>
        /// Domain-Dependency Property 'PartCardinality'
        ///     Description      : 'The cardinality in interpret from view from the part.'
        /// </summary>
        [DomainElementProperty]
        public string PartCardinality
        {   
            get
            {
                string ret = "";
                	
                // Lookup keyed on "PartCardinality"; like ContainerCardinality, the string is
                // returned unparsed, and "" when missing.
                IDomainDependencyPropertyRevision property = Instance.DomainDependencyProperties.FirstOrDefault(p => { return p.PropertyName == "PartCardinality"; });
                if (property != null && property.ValueAsString != null)
                {
                    ret = property.ValueAsString;
                }
        
                return ret; 
            }
        }
        /// <summary>
        /// Domain-Dependency Property 'IsComposition'
        ///     Description      : 'Dose the reference nade by role value_false or. aggregation value_true.'
        /// </summary>
        [DomainElementProperty]
        public bool IsComposition
        {   
            get
            {
                // Defaults to false, so a missing IsComposition property reads the same as one
                // explicitly set to false.
                bool ret = false;
                	
                IDomainDependencyPropertyRevision property = Instance.DomainDependencyProperties.FirstOrDefault(p => { return p.PropertyName == "IsComposition"; });
                // ValueAsBool can be null, since it is compared with null here. A null value keeps
                // the false default; the cast below runs only after this check has passed.
                if (property != null && property.ValueAsBool != null)
                {
                    // Unwraps the nullable value. For example, a stored true gives true, a stored
                    // false gives false, and a null falls through to false.
                    ret = (bool)property.ValueAsBool;
                }
        
                return ret; 
            }
        }
        /// <summary>
        /// Domain-Dependency Property 'Description'
        ///     Description      : 'The description of the parts in the block in this role.'
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {   
            get
            {
                // Defaults to "" when there is no "Description" property or its RTF value is null.
                string ret = "";
                	
                IDomainDependencyPropertyRevision property = Instance.DomainDependencyProperties.FirstOrDefault(p => { return p.PropertyName == "Description"; });
                // Reads ValueAsRtf rather than ValueAsString, which matches the
                // LargeTextFormat("RTF") attribute. The text is returned as stored RTF markup, not
                // converted to plain text.
                if (property != null && property.ValueAsRtf != null)
                {
                    ret = property.ValueAsRtf;
                }
        
                return ret; 
            }
        }
        /// <summary>
        /// Domain-Dependency Property 'ContainerIsNavigable'
        ///     Description      : 'Is the element on side container is navigable from part to container'
        /// </summary>
        [DomainElementProperty]
        public bool ContainerIsNavigable
        {   
            get
            {
                // Same pattern as IsComposition, keyed on "ContainerIsNavigable"; a missing or
                // null value gives false.
                bool ret = false;
                	
                IDomainDependencyPropertyRevision property = Instance.DomainDependencyProperties.FirstOrDefault(p => { return p.PropertyName == "ContainerIsNavigable"; });
                if (property != null && property.ValueAsBool != null)
                {
                    ret = (bool)property.ValueAsBool;
                }
        
                return ret; 
            }
        }
        #endregion

        #region Dependency Subsets
        /// <summary>
        /// Dependency-Subset 'BlockAggregationLinks'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationLinkRevision")]
        public virtual IList<BlockAggregationLinkRevision> BlockAggregationLinks
        {
            get
            {
                // Each read builds a new list and new wrappers. Two reads give separate lists, and
                // adding to or removing from the returned list does not change the instance.
                IList<BlockAggregationLinkRevision> result = new List<BlockAggregationLinkRevision>();
                if (Instance == null) return result;
                // Two filters apply: the element must implement IAbstractDiagramEdgeRevision, and
                // its SubtypeName must equal the full BlockAggregationLink type name exactly.
                // Matches keep the order of DiagramElements, and no matches gives an empty list,
                // never null.
                foreach(IAbstractDiagramEdgeRevision p in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink"))
                {
                    // Each wrapper gets this object's RiaSession, so navigation from the link uses
                    // the same session.
                    result.Add(new BlockAggregationLinkRevision(RiaSession, p));
                }
                return result; 
            }
        }
        /// <summary>
        /// Dependency-Subset 'PartNodes'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision")]
        public virtual IList<PartNodeRevision> PartNodes
        {
            get
            {
                IList<PartNodeRevision> result = new List<PartNodeRevision>();
                if (Instance == null) return result;
                // Same as BlockAggregationLinks, but keeps diagram nodes
                // (IAbstractDiagramNodeRevision) whose subtype is exactly PartNode, so edges with
                // that name would not be matched.
                foreach(IAbstractDiagramNodeRevision p in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode"))
                {
                    result.Add(new PartNodeRevision(RiaSession, p));
                }
                return result; 
            }
        }
        /// <summary>
        /// Dependency-Subset 'FlowPortParts'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartRevision")]
        public virtual IList<FlowPortPartRevision> FlowPortParts
        {
            get
            {
                IList<FlowPortPartRevision> result = new List<FlowPortPartRevision>();
                if (Instance == null) return result;
                // Filters DomainElements by subtype name alone, with no interface filter, because
                // the sequence already holds IDomainElementRevision items. Only the exact
                // FlowPortPart name matches.
                foreach(IDomainElementRevision p in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart"))
                {
                    result.Add(new FlowPortPartRevision(RiaSession, p));
                }
                return result; 
            }
        }
        /// <summary>
        /// Dependency-Subset 'StandardPortParts'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartRevision")]
        public virtual IList<StandardPortPartRevision> StandardPortParts
        {
            get
            {
                IList<StandardPortPartRevision> result = new List<StandardPortPartRevision>();
                if (Instance == null) return result;
                // Same filter on DomainElements for the exact StandardPortPart subtype name. An
                // element is wrapped here only if its name is exactly that string, so it does not
                // also appear under FlowPortParts or PortParts.
                foreach(IDomainElementRevision p in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart"))
                {
                    result.Add(new StandardPortPartRevision(RiaSession, p));
                }
                return result; 
            }
        }
        /// <summary>
        /// Dependency-Subset 'InitialValueProperties'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InitialValuePropertyRevision")]
        public virtual IList<InitialValuePropertyRevision> InitialValueProperties
        {
            get
            {
                IList<InitialValuePropertyRevision> result = new List<InitialValuePropertyRevision>();
                if (Instance == null) return result;
                // Selects DomainElements whose subtype is exactly InitialValueProperty and wraps
                // each one as an InitialValuePropertyRevision bound to the shared session.
                foreach(IDomainElementRevision p in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty"))
                {
                    result.Add(new InitialValuePropertyRevision(RiaSession, p));
                }
                return result; 
            }
        }
        /// <summary>
        /// Dependency-Subset 'ChildConnectorRelationships'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof (IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual IList<ConnectorRelationshipRevision> ChildConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationshipRevision> result = new List<ConnectorRelationshipRevision>();
                if (Instance == null) return result;
                // Reads Dependencies, keeps only domain dependency revisions, then keeps those
                // whose subtype is exactly ConnectorRelationship. The Outgoing and Incoming lists
                // below apply the same filters to Servers and Clients instead.
                foreach(IDomainDependencyRevision p in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    result.Add(new ConnectorRelationshipRevision(RiaSession, p));
                }
                return result; 
            }
        }
        /// <summary>
        /// Dependency-Subset 'ParentBlock'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision ParentBlock
        {
            get
            {
                // A null instance or a null parent both end in a null result, not an exception.
                IElementRevision @object = Instance?.Parent;
                if (@object==null) return null;
                // If the parent is already a domain element revision it is used as it is;
                // otherwise it is fetched from the entity service.
                IDomainElementRevision domainElement = @object as IDomainElementRevision;
                // Fetches the domain element by the parent's Id and ContextRevisionPointId, which
                // reads it at the same revision point as the parent. If the query returns null,
                // the getter returns null.
                if (domainElement == null) domainElement = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, @object.Id, @object.ContextRevisionPointId);
                // Only a domain element whose subtype is exactly Block is wrapped as a
                // BlockRevision; any other subtype gives null. The indented return below it is the
                // fallback for every case that is not a Block.
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision(RiaSession, domainElement);
                    return null;
            }
        }
        /// <summary>
        /// Dependency-Subset 'OutgoingConnectorRelationships'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof (IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual IList<ConnectorRelationshipRevision> OutgoingConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationshipRevision> result = new List<ConnectorRelationshipRevision>();
                if (Instance == null) return result;
                // Connector relationships found through the instance's Servers collection,
                // filtered the same way as ChildConnectorRelationships.
                foreach(IDomainDependencyRevision p in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    result.Add(new ConnectorRelationshipRevision(RiaSession, p));
                }
                return result; 
            }
        }
        /// <summary>
        /// Dependency-Subset 'Part'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision Part
        {
            get
            {
                // The part end of the aggregation is the dependency's ServerElement. It is
                // resolved by the same three steps as ParentBlock: cast, query by Id and revision
                // point, then check that the subtype is Block.
                IElementRevision @object = Instance?.ServerElement;
                if (@object==null) return null;
                IDomainElementRevision domainElement = @object as IDomainElementRevision;
                if (domainElement == null) domainElement = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, @object.Id, @object.ContextRevisionPointId);
                // A server element whose subtype is not exactly Block, or which the query cannot
                // resolve, gives null instead of a wrapper.
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision(RiaSession, domainElement);
                    return null;
            }
        }
        /// <summary>
        /// Dependency-Subset 'IncomingConnectorRelationships'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof (IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual IList<ConnectorRelationshipRevision> IncomingConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationshipRevision> result = new List<ConnectorRelationshipRevision>();
                if (Instance == null) return result;
                // Connector relationships found through the instance's Clients collection; the
                // collection differs from OutgoingConnectorRelationships, which reads Servers.
                foreach(IDomainDependencyRevision p in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    result.Add(new ConnectorRelationshipRevision(RiaSession, p));
                }
                return result; 
            }
        }
        /// <summary>
        /// Dependency-Subset 'Container'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision Container
        {
            get
            {
                // The container end is the ClientElement, the opposite end to Part. It resolves
                // the same way, so a non-Block or unresolved client element gives null.
                IElementRevision @object = Instance?.ClientElement;
                if (@object==null) return null;
                IDomainElementRevision domainElement = @object as IDomainElementRevision;
                if (domainElement == null) domainElement = RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, @object.Id, @object.ContextRevisionPointId);
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision(RiaSession, domainElement);
                    return null;
            }
        }
        #endregion
        #region Domain-Dependency Properties
        /// <summary>
        /// Domain-Dependency Property 'PartDescription'
        ///     Description      : 'Describtion of the part a ReferenceProperty.'
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string PartDescription
        {   
            get
            {
                string ret = "";
                	
                // Lookup keyed on "PartDescription", read as RTF like Description. A missing
                // property or null value gives "".
                IDomainDependencyPropertyRevision property = Instance.DomainDependencyProperties.FirstOrDefault(p => { return p.PropertyName == "PartDescription"; });
                if (property != null && property.ValueAsRtf != null)
                {
                    ret = property.ValueAsRtf;
                }
        
                return ret; 
            }
        }
        #endregion

        #region Dependency Subsets
        /// <summary>
        /// Dependency-Subset 'ReferencePropertyReferences'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyReferenceRevision")]
        public virtual IList<ReferencePropertyReferenceRevision> ReferencePropertyReferences
        {
            get
            {
                IList<ReferencePropertyReferenceRevision> result = new List<ReferencePropertyReferenceRevision>();
                if (Instance == null) return result;
                // Selects DomainElements whose subtype is exactly ReferencePropertyReference; each
                // read builds a new list of new wrappers.
                foreach(IDomainElementRevision p in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference"))
                {
                    result.Add(new ReferencePropertyReferenceRevision(RiaSession, p));
                }
                return result; 
            }
        }
        /// <summary>
        /// Dependency-Subset 'PortParts'
        ///     Description      : '.'      
        /// </summary>

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortPartRevision")]
        public virtual IList<PortPartRevision> PortParts
        {
            get
            {
                IList<PortPartRevision> result = new List<PortPartRevision>();
                if (Instance == null) return result;
                // Matches only the exact PortPart subtype name, so elements whose subtype is
                // FlowPortPart or StandardPortPart are left out of this list. Those elements
                // appear in their own lists instead.
                foreach(IDomainElementRevision p in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart"))
                {
                    result.Add(new PortPartRevision(RiaSession, p));
                }
                return result; 
            }
        }
        #endregion
        #endregion //RiaServices
    }
}
