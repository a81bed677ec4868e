/*
 * Presents one revision of a domain element as a read-only block interface, exposing its identity,
 * text properties and related elements in typed form. The constructor takes a session and the
 * underlying revision. Every getter reads from that stored revision on each call and builds a new
 * list of wrapper objects rather than keeping one. Related elements are picked out of the
 * revision's general collections (diagram elements, dependencies, servers, clients, child
 * elements) by comparing each item's SubtypeName with a fixed type-name string. Each match is
 * wrapped together with the same session. Owner lookups return the parent directly when it already
 * has the requested type, and otherwise query the entity service by the parent's id and revision
 * point.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(BlockInterface))]
    public class BlockInterfaceRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept so that every wrapper built by the list getters, and every owner query, runs
        /// against the same session as this wrapper.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only by the constructor, which rejects null, so the null checks in the getters below
        /// do not trigger for objects built through it.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            get
            {
                // Returns 0 instead of throwing when no instance is set; Version below follows the
                // same rule.
                if (this.Instance != null)
                {
                    return this.Instance.Id;
                }

                return 0;
            }
        }

        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Version;
                }

                return 0;
            }
        }

        /// <summary>
        /// Hands back the raw revision, the same object that the Instance property exposes.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // Unlike Id and Version, these pass-through getters (Name, StereoType,
                // AllProperties) do not check Instance for null and rely on the constructor having
                // rejected it.
                return this.Instance.Name;
            }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        public BlockInterfaceRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Both arguments are checked before either is stored, so a failed construction throws
            // ArgumentNullException naming the offending parameter.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            this.Instance = instance;
        }

        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                string returnValue = string.Empty;
                // Takes the first property whose name is exactly "Description". If there is none,
                // or its RTF value is null, the getter returns an empty string, so callers never
                // receive null. For example, an element with no such property yields "".
                var riaProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (riaProperty != null && riaProperty.ValueAsRtf != null)
                {
                    returnValue = riaProperty.ValueAsRtf;
                }

                return returnValue;
            }
        }

        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceNodeRevision")]
        public virtual IList<BlockInterfaceNodeRevision> BlockInterfaceNodes
        {
            get
            {
                var result = new List<BlockInterfaceNodeRevision>();

                if (this.Instance == null)
                {
                    return result;
                }

                // OfType drops diagram elements that are not nodes, and the exact, case-sensitive
                // SubtypeName match keeps only block interface nodes. Each match becomes a new
                // wrapper sharing this session, so changes to the returned list do not reach the
                // instance.
                foreach (IAbstractDiagramNodeRevision instance in from p in this.Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode" select p)
                {
                    result.Add(new BlockInterfaceNodeRevision(this.RiaSession, instance));
                }

                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
        public virtual IList<GeneralisationRelationshipRevision> ChildGeneralisationRelationships
        {
            get
            {
                var result = new List<GeneralisationRelationshipRevision>();

                if (this.Instance == null)
                {
                    return result;
                }

                // Child generalisations come from Dependencies, super interfaces from Servers and
                // sub interfaces from Clients. All three use the same generalisation subtype
                // filter and differ only in the source collection.
                foreach (IDomainDependencyRevision instance in from p in this.Instance.Dependencies.OfType<IDomainDependencyRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship" select p)
                {
                    result.Add(new GeneralisationRelationshipRevision(this.RiaSession, instance));
                }

                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
                // A missing instance or a missing parent both give a null package rather than an
                // exception.
                var parent = this.Instance?.Parent;

                if (parent == null)
                {
                    return null;
                }

                // When the parent object already implements the package revision interface, it is
                // returned directly without a query.
                if (parent is IPackageRevision ret)
                {
                    return ret;
                }

                // Otherwise the package is fetched by the parent's id and ContextRevisionPointId,
                // so it comes from the same revision point as the parent. Whatever the query
                // returns is passed through unchanged.
                return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
        public virtual IList<GeneralisationRelationshipRevision> SuperBlockInterfaces
        {
            get
            {
                var result = new List<GeneralisationRelationshipRevision>();

                if (this.Instance == null)
                {
                    return result;
                }

                // Servers is filtered on the generalisation subtype, giving the relationships in
                // which this interface is the client side.
                foreach (IDomainDependencyRevision instance in from p in this.Instance.Servers.OfType<IDomainDependencyRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship" select p)
                {
                    result.Add(new GeneralisationRelationshipRevision(this.RiaSession, instance));
                }

                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesRelationshipRevision")]
        public virtual IList<StandardPortUsesRelationshipRevision> StandardPortUsesRelationships
        {
            get
            {
                var result = new List<StandardPortUsesRelationshipRevision>();

                if (this.Instance == null)
                {
                    return result;
                }

                // This getter and the one below both read Clients but compare against different
                // subtype names. A given dependency therefore appears in at most one of the two
                // lists, or in SubBlockInterfaces if it is a generalisation.
                foreach (IDomainDependencyRevision instance in from p in this.Instance.Clients.OfType<IDomainDependencyRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship" select p)
                {
                    result.Add(new StandardPortUsesRelationshipRevision(this.RiaSession, instance));
                }

                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesRelationshipRevision")]
        public virtual IList<StandardPortRealizesRelationshipRevision> StandardPortRealizesRelationships
        {
            get
            {
                var result = new List<StandardPortRealizesRelationshipRevision>();

                if (this.Instance == null)
                {
                    return result;
                }

                foreach (IDomainDependencyRevision instance in from p in this.Instance.Clients.OfType<IDomainDependencyRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship" select p)
                {
                    result.Add(new StandardPortRealizesRelationshipRevision(this.RiaSession, instance));
                }

                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
        public virtual IList<GeneralisationRelationshipRevision> SubBlockInterfaces
        {
            get
            {
                var result = new List<GeneralisationRelationshipRevision>();

                if (this.Instance == null)
                {
                    return result;
                }

                foreach (IDomainDependencyRevision instance in from p in this.Instance.Clients.OfType<IDomainDependencyRevision>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship" select p)
                {
                    result.Add(new GeneralisationRelationshipRevision(this.RiaSession, instance));
                }

                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceOperationRevision")]
        public virtual IList<BlockInterfaceOperationRevision> Operations
        {
            get
            {
                var result = new List<BlockInterfaceOperationRevision>();

                if (this.Instance == null)
                {
                    return result;
                }

                // Child elements are already domain element revisions, so there is no OfType step;
                // only the SubtypeName comparison selects the operations.
                foreach (IDomainElementRevision instance in from p in this.Instance.DomainElements where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation" select p)
                {
                    result.Add(new BlockInterfaceOperationRevision(this.RiaSession, instance));
                }

                return result;
            }
        }

        [DomainElementPropertyAttribute]
        public string Identifier
        {
            get
            {
                string returnValue = string.Empty;
                // Works like Description, but reads the plain-string value instead of the RTF
                // value, and returns an empty string when the property or its value is absent.
                var riaProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if (riaProperty != null && riaProperty.ValueAsString != null)
                {
                    returnValue = riaProperty.ValueAsString;
                }

                return returnValue;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                // Uses the same parent and the same Owner subset as Package but asks for a pattern
                // revision. Which of the two getters yields a non-null result depends on what kind
                // of element the parent is.
                var parent = this.Instance?.Parent;

                if (parent == null)
                {
                    return null;
                }

                // A parent that is already a pattern revision is returned as is; otherwise it is
                // looked up by id and revision point, as in Package.
                if (parent is PatternRevision ret)
                {
                    return ret;
                }

                return EntityService.QueryEntity<PatternRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
    }
}
