/*
 * Wraps one revision of a diagram lane as a block diagram lane, passing through identity, name,
 * stereotype and properties from the wrapped instance. It reads the RTF Description from the
 * lane's diagram element properties. It resolves the semantic package and the owning block region,
 * and lists its block lane node references as BlockDiagramLaneNodeReferenceRevision wrappers.
 * Every wrapper it creates gets the same session that was given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramLaneRevision))]
    [RevisionOfDomainEntityWrapper(typeof(BlockDiagramLane))]
    public class BlockDiagramLaneRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept so that the package query, the region query and the child wrappers all run in this
        /// same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set;}

        public IAbstractDiagramLaneRevision Instance { get; private set; }

        /// <summary>
        /// Id and Version use 0 when Instance is null, while Name, StereoType and AllProperties
        /// read Instance with no null guard.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance?.Id ?? 0;

        [DomainElementInstanceProperty]
        public long Version => Instance?.Version ?? 0;

        public override Object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public String Name => Instance.Name;

        /// <summary>
        /// The Subsets attributes mark these members as narrower views of the named
        /// IElementRevision members; the values are returned from the instance as they are.
        /// </summary>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Initializes a new instance of the BlockDiagramLaneRevision class.
        /// </summary>
        public BlockDiagramLaneRevision(RiaSession session, IAbstractDiagramLaneRevision instance)
        {
            // A null session or instance throws before any state is set.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            
            this.RiaSession = session;
            this.Instance = instance;

        }

        /// <summary>
        /// The value comes from a name-value property list rather than a field of the instance, and
        /// it is marked as RTF text.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormatAttribute("RTF")]
        public String Description 
        {
            get
            {
                string returnValue = "";
                
                // If several properties share the name "Description", the first one in the list is
                // used.
                IDiagramElementPropertyRevision property = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // A missing property and a property whose value is null both give an empty string,
                // so this getter never returns null.
                if (property != null && property.ValueAsString != null)
                {
                    returnValue = property.ValueAsString;
                }

                return returnValue;
            }
        }

        
        /// <summary>
        /// Gives the semantic element as a package revision, so callers get a package either
        /// directly or through a lookup.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), nameof(IDiagramElementRevision.SemanticElement))]
        public virtual IPackageRevision Package {
            get {
                IElementRevision parentRevision = Instance?.SemanticElement;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                // When the semantic element already implements IPackageRevision, it is returned as
                // it is, with no query.
                IPackageRevision packageRevision = parentRevision as IPackageRevision;
                if (packageRevision != null)
                {
                    return packageRevision;
                }

                // Otherwise the package is looked up by the element's Id at the element's own
                // revision point, and that lookup's result is returned as it is.
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Gives the owning region, wrapped only when it is a block diagram region.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRegionRevision")]
        public virtual BlockDiagramRegionRevision BlockDiagramRegion {
            get {
                IElementRevision parentRevision = Instance?.Parent;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                IAbstractDiagramRegionRevision diagramRegionRevision = parentRevision as IAbstractDiagramRegionRevision;
                // The query runs only when the cast failed and the parent's entity type id names
                // the abstract region type. For example, a parent that is a package skips the
                // query and gives null.
                if (diagramRegionRevision == null && EntityService.GetEntityId(parentRevision).EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegion")
                {
                    diagramRegionRevision = EntityService.QueryEntity<IAbstractDiagramRegionRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                }

                // A region of another subtype is not wrapped, so the getter returns null.
                if (diagramRegionRevision != null && diagramRegionRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion")
                {
                    return new BlockDiagramRegionRevision(RiaSession, diagramRegionRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// A new list is built on every read, so adding to it or removing from it does not change
        /// the lane.
        /// </summary>
        public virtual IList<BlockDiagramLaneNodeReferenceRevision> LaneNodeReferences {
            get {
                IList<BlockDiagramLaneNodeReferenceRevision> items = new List<BlockDiagramLaneNodeReferenceRevision>();
                if (Instance == null)
                {
                    return items;
                }

                // OfType drops references that are not lane node references, and the subtype
                // filter then keeps only block lane node references, in their original order.
                foreach (IAbstractDiagramLaneNodeReferenceRevision el in Instance.NodeReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference"))
                {
                    items.Add(new BlockDiagramLaneNodeReferenceRevision(RiaSession, el));
                }
                return items;
            }
        }

    }}
