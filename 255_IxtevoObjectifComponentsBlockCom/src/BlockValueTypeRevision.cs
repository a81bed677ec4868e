/*
 * Presents one stored revision of a block value type as a read-only object with typed properties.
 * The constructor stores a session and an IDomainElementRevision, and every getter reads from that
 * revision each time it is called, with nothing cached. Collection getters filter the revision's
 * diagram elements, owned domain elements, dependencies, referencing elements, servers or clients
 * by an exact subtype name. Each match is wrapped in a new revision wrapper that gets the same
 * session. Package and ParentAsPattern first try to cast Parent, and if that fails they look it up
 * through EntityService using the parent's id and revision point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.ObjectModel;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>

    /// Domain element revision wrapper for BlockValueType (Domain Diagram element)

    /// </summary>

    [DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(BlockEntityWrappers.BlockValueType))]
    public class BlockValueTypeRevision : AbstractDomainEntityWrapperRevision
    {
        ///<summary>

        /// Initialises a new instance of the BlockValueTypeRevision class from a domain element

        ///</summary>

        ///<param name="session">The RIA session.</param>

        ///<param name="instance">The instance.</param>

        ///<exception cref="System.ArgumentNullException">Thrown if session or element revision is null</exception>

        public BlockValueTypeRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are checked before anything is assigned, so a half-built wrapper is
            // never left behind; every other member depends on Instance, and the child wrappers
            // depend on RiaSession.
            if (session == null)
            {

                throw new ArgumentNullException("session");

            }

            if (instance == null)
            {

                throw new ArgumentNullException("instance");

            }

            // Both setters are private and are assigned only here, so after construction Instance
            // and RiaSession are non-null for the life of the object.
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>

        /// The RiaSession. Protected access to allow derived types to operate on the data without exposing session

        /// </summary>

        protected RiaSession RiaSession { get; private set; }

        /// <summary>

        /// The instance Revision that this adaptor wraps

        /// </summary>

        public IDomainElementRevision Instance { get; private set; }

        /// <summary>

        /// The id.

        /// </summary>
        [DomainElementInstanceProperty]

        public long Id
        {

            get
            {

                // The null-conditional falls back to 0 when Instance is null; in that case a
                // wrapper reports Id 0.
                return Instance?.Id ?? 0;

            }

        }

        /// <summary>

        /// Gets the version of the owning element if any

        /// </summary>
        [DomainElementInstanceProperty]

        public long Version
        {

            get
            {

                // Same fallback as Id: a null Instance yields version 0.
                return Instance?.Version  ?? 0;

            }

        }

        ///<inheritdoc />
        public override object GetInstance()
        {
             // Hands the base class the wrapped revision itself, not this wrapper.
             return Instance;
        }

        /// <summary>
        /// Returns the instance name.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // Reads straight through with no null check; this works because the constructor
                // rejects a null instance.
                return Instance.Name;
            }
        }

        /// <summary>
        /// The StereoType revision the element is decorated by if any.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                // Passed through unchanged, so a revision with no stereotype returns whatever the
                // underlying revision holds.
                return Instance.StereoType;
            }
        }

        /// <summary>
        /// The collection of all propertyrevisions on the element (owned)
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                // Returns the revision's own read-only collection rather than a copy, so nothing
                // is rebuilt on each call.
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Description of Block Type. Blockprogramming Block type property "Description".
        /// </summary>
        [DomainElementProperty]
        [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public string Description
        {
            get
            {
                // Defaults to an empty string, so callers get "" and never null when the property
                // is missing or has no RTF value.
                string description = "";
                // Matches by exact, case-sensitive property name; if two properties are named
                // "Description", FirstOrDefault takes the first in enumeration order.
                var property1 = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // Only the RTF form of the value is read. A property that exists but has a null
                // ValueAsRtf is treated like a missing one and gives "".
                if (property1 != null && property1.ValueAsRtf != null)
                {
                    description = property1.ValueAsRtf;
                }
                return description;
            }
        }

        /// <summary>
        /// collection of Block Type Nodes of this block type.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeNodeRevision")]
        public virtual IList<BlockValueTypeNodeRevision> ValueTypeNodes
        {
            get
            {
                // A new list is built on every read, so changes a caller makes to the returned
                // list have no effect on the revision.
                IList<BlockValueTypeNodeRevision> valueTypeNodes = new List<BlockValueTypeNodeRevision>();
                if (Instance == null)
                {
                    return valueTypeNodes;
                }
                // Only diagram nodes whose SubtypeName equals this full type name exactly are
                // kept; other node kinds, and elements that are not IAbstractDiagramNodeRevision,
                // are skipped.
                foreach (var diagramNode in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode"))
                {
                    // Each call creates new wrapper objects, so two reads of this property give
                    // different wrapper instances for the same node.
                    valueTypeNodes.Add(new BlockValueTypeNodeRevision(RiaSession,diagramNode));
                }
                return valueTypeNodes;
            }
        }
        /// <summary>
        /// collection BlockValueTypeProperties used by this Block Value Type.
        /// </summary>
        public virtual IList<BlockValueTypePropertyRevision> BlockValueTypeProperties
        {
            get
            {
                var result = new List<BlockValueTypePropertyRevision>();
                if (Instance == null)

                {

                    return result;

                }
                // This getter looks in the other direction from ChildBlockValueTypeProperties: it
                // uses the elements returned by GetReferencingElements for the session, not the
                // elements this revision owns.
                var dir = Instance.GetReferencingElements(RiaSession);
                // OfType drops referencing items that are not domain element revisions before the
                // subtype name is compared.
                foreach (var domainElement in dir.OfType<IDomainElementRevision>().Where(p=> p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeProperty"))
                {
                    result.Add(new BlockValueTypePropertyRevision(RiaSession, domainElement));
                }
                return result;
            }
        }
        /// <summary>
        /// Collection of Value Properties owned by BlockValueType.
        /// </summary>
        public virtual  IList<ValuePropertyRevision> BlockValueProperties
        {
            get
            {
                // Works like BlockValueTypeProperties but keeps only ValueProperty subtypes from
                // the same referencing elements; calling both getters runs that lookup twice.
                var result = new List<ValuePropertyRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // The lookup runs again on every read of this property.
                var dir = Instance.GetReferencingElements(RiaSession);
                foreach (var domainElement in dir.OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty"))
                {
                    result.Add(new ValuePropertyRevision(RiaSession, domainElement));
                }
                return result;
            }
        }
        ///<summary>

        /// The child unit properties.

        ///</summary>

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.UnitPropertyRevision")]

        public virtual IList<UnitPropertyRevision> UnitProperties
        {

            get
            {

                // A new list on every read. Ownership here comes from Instance.DomainElements,
                // meaning elements the revision holds directly.
                IList<UnitPropertyRevision> unitProperties = new List<UnitPropertyRevision>();
                
                if (Instance == null)
                {
                    return unitProperties;
                }

                // The exact string compare means a subtype that only derives from UnitProperty but
                // has a different name is not included.
                foreach (var domainElement in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitProperty"))
                {
                    unitProperties.Add(new UnitPropertyRevision(RiaSession, domainElement));
                }

                return unitProperties;

            }

        }
        ///<summary>

        /// The child quantity kind properties.

        ///</summary>

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.QuantityKindPropertyRevision")]

        public virtual IList<QuantityKindPropertyRevision> QuantityKindProperties
        {

            get
            {

                // Same pattern as UnitProperties, filtered to QuantityKindProperty subtypes among
                // the owned domain elements.
                IList<QuantityKindPropertyRevision> quantityKindProperties = new List<QuantityKindPropertyRevision>();
                
                if (Instance == null)
                {
                    return quantityKindProperties;
                }

                // The match is ordinal and case-sensitive on the full type name.
                foreach (var domainElement in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindProperty"))
                {
                    quantityKindProperties.Add(new QuantityKindPropertyRevision(RiaSession, domainElement));
                }

                return quantityKindProperties;

            }

        }
        /// <summary>

        /// The child block_ value_ type properties.

        /// </summary>

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypePropertyRevision")]

        public virtual IList<BlockValueTypePropertyRevision> ChildBlockValueTypeProperties
        {

            get
            {

                // Owned elements only. For example, a BlockValueTypeProperty that merely
                // references this type shows up in BlockValueTypeProperties, not here, unless this
                // revision also owns it.
                IList<BlockValueTypePropertyRevision> blockValueTypeProperties = new List<BlockValueTypePropertyRevision>();
                
                if (Instance == null)
                {
                    return blockValueTypeProperties;
                }

                // Filters the owned domain elements by the BlockValueTypeProperty subtype name.
                foreach (var domainElement in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeProperty"))
                {
                    blockValueTypeProperties.Add(new BlockValueTypePropertyRevision(RiaSession, domainElement));
                }

                return blockValueTypeProperties;

            }

        }

        ///<summary>

        /// The generalisation relationships among the dependencies of this element.

        ///</summary>

        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]

        public virtual IList<GeneralisationRelationshipRevision> ChildGeneralisationRelationships
        {

            get
            {

                // Gathers generalisation relationships from this revision's Dependencies.
                // SuperBlockValueTypes and SubBlockValueTypes read Servers and Clients instead.
                IList<GeneralisationRelationshipRevision> generalisationRelationshipChildrens = new List<GeneralisationRelationshipRevision>();
                
                if (Instance == null)
                {
                    return generalisationRelationshipChildrens;
                }

                // Dependencies that are not IDomainDependencyRevision are dropped by OfType before
                // the subtype name is compared.
                foreach (var domainDependency in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
                {
                    generalisationRelationshipChildrens.Add(new GeneralisationRelationshipRevision(RiaSession, domainDependency));
                }

                return generalisationRelationshipChildrens;

            }

        }
        /// <summary>
        /// The package containing block value type
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
                // A null Instance or a null Parent both result in null here, and the service is
                // never queried.
                var parent = Instance?.Parent;
                if (parent == null)
                {
                    return null; 
                }
                
                // The cheap path: when the parent object already implements IPackageRevision, it
                // is returned without going to the service.
                var package = parent as IPackageRevision;
                if (package != null)
                {
                    return package;
                }
                
                // Try to query for package using polymorphic parent
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// the GeneralizationRelationships for which this instance is the server.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
        public virtual IList<GeneralisationRelationshipRevision>  SuperBlockValueTypes
        {
            get
            {
                // Reads Servers, the relationships in which this value type is the server, and
                // keeps only the GeneralisationRelationship subtypes.
                IList<GeneralisationRelationshipRevision> servers = new List<GeneralisationRelationshipRevision>();
                if (Instance == null)
                {
                    return servers;
                }
                // Servers and Clients are filtered the same way, so the two getters differ only in
                // which side of the relationship this element is on.
                foreach (var domainDependency in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
                {
                    servers.Add(new GeneralisationRelationshipRevision(RiaSession,domainDependency));
                }
                return servers;
            }
        }

        /// <summary>
        /// the GeneralisationRelationships for which this instance is the client.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
        public virtual IList<GeneralisationRelationshipRevision>  SubBlockValueTypes
        {
            get
            {
                // Reads Clients, the relationships in which this value type is the client.
                IList<GeneralisationRelationshipRevision> clients = new List<GeneralisationRelationshipRevision>();
                if (Instance == null)
                {
                    return clients;
                }
                // Each matching dependency gets its own new GeneralisationRelationshipRevision
                // that shares this wrapper's session.
                foreach (var domainDependency in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
                {
                    clients.Add(new GeneralisationRelationshipRevision(RiaSession,domainDependency));
                }
                return clients;
            }
        }
        /// <summary>
        /// The parent element as pattern
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                // Follows the same three steps as Package, but with PatternRevision as the target:
                // null parent, then a direct cast, then a service query.
                var parent = Instance?.Parent;
                if (parent == null)
                {
                    return null; 
                }
                
                // This cast succeeds only when the parent object is already a PatternRevision
                // wrapper; otherwise the query below is used.
                var pattern = parent as PatternRevision;
                if (pattern != null)
                {
                    return pattern;
                }
                
                // Try to query for pattern using polymorphic parent
                return EntityService.QueryEntity<PatternRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
    }

}
