/*
 * Wraps a diagram edge revision as a read-only, typed view of an item flow relationship link. It
 * exposes the edge's identity and element data, and turns its semantic element, owning diagram and
 * end nodes into typed revision wrappers. Each navigation getter follows the same path: it reads
 * the related element from Instance and uses it directly if it already implements the expected
 * revision interface. Otherwise it queries that element through EntityService with the shared
 * RiaSession, then returns a wrapper only when SubtypeName equals one fully qualified wrapper type
 * name. The constructor sets the session and instance once and passes them on to every wrapper it
 * creates. Nothing is cached, so each property read repeats the lookup and builds a new wrapper.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	/// <summary>
	/// The two attributes tie this revision wrapper to the edge revision interface it wraps and to
	/// the ItemFlowRelationshipLink wrapper it is a revision of.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ItemFlowRelationshipLink))]
	public class ItemFlowRelationshipLinkRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// The session used for every EntityService lookup and handed to each wrapper built by the
		/// navigation properties, so related wrappers share one session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped edge revision, which all data and navigation properties read from. The
		/// constructor rejects null, and the private setter leaves no other assignment.
		/// </summary>
		public IAbstractDiagramEdgeRevision Instance { get; private set; }

		/// <summary>
		/// Id and Version fall back to 0 when Instance is null, while Name, StereoType and
		/// AllProperties read Instance without a check.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id => (!(Instance != null)) ? 0 : Instance.Id;

		[DomainElementInstanceProperty]
		public long Version => (!(Instance != null)) ? 0 : Instance.Version;

		/// <summary>
		/// Returns the raw edge revision as object, giving callers that only know the base wrapper
		/// type access to the wrapped instance.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// The Subsets attributes below mark these properties as narrowing the named members of
		/// IElementRevision. Their values come straight from the wrapped instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name => Instance.Name;

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType => Instance.StereoType;

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

		/// <summary>
		/// Both arguments are required: a null session or instance throws ArgumentNullException
		/// naming that parameter, before any property is set.
		/// </summary>
		public ItemFlowRelationshipLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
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

		/// <summary>
		/// Resolves the semantic element to an item flow relationship revision, or returns null
		/// when there is none or it is of another subtype.
		/// </summary>
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ItemFlowRelationshipRevision")]
		public virtual ItemFlowRelationshipRevision ItemFlowRelationship
		{
			get
			{
				// A missing semantic element ends the lookup with null, before any query is made.
				IElementRevision semanticElement = Instance?.SemanticElement;
				if (semanticElement == null)
				{
					return null;
				}
				// The direct cast avoids a query when the element already implements
				// IDomainDependencyRevision.
				IDomainDependencyRevision domainDependencyRevision = semanticElement as IDomainDependencyRevision;
				if (domainDependencyRevision == null)
				{
					// When the cast fails, the element is looked up again as the wanted interface
					// by its Id and ContextRevisionPointId, so the query resolves the same
					// revision point rather than another version.
					domainDependencyRevision = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, semanticElement.Id, semanticElement.ContextRevisionPointId);
				}
				// Implementing the interface is not enough, because several wrapper kinds share
				// it. Only the exact ItemFlowRelationship subtype name produces a wrapper, and any
				// other subtype or a failed query gives null.
				if (domainDependencyRevision != null && domainDependencyRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")
				{
					return new ItemFlowRelationshipRevision(RiaSession, domainDependencyRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// BlockDiagram and InternalBlockDiagram read the same Parent and differ only in the
		/// subtype name they accept. For any one parent, at most one of them returns non-null.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual BlockDiagramRevision BlockDiagram
		{
			get
			{
				IElementRevision parent = Instance?.Parent;
				if (parent == null)
				{
					return null;
				}
				IAbstractDiagramRevision abstractDiagramRevision = parent as IAbstractDiagramRevision;
				if (abstractDiagramRevision == null)
				{
					// The parent is queried as a diagram revision under its own revision point
					// when it does not already implement IAbstractDiagramRevision.
					abstractDiagramRevision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
				}
				if (abstractDiagramRevision != null && abstractDiagramRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
				{
					return new BlockDiagramRevision(RiaSession, abstractDiagramRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the owner only when its subtype is InternalBlockDiagram. A block diagram owner
		/// makes this null and BlockDiagram non-null.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		public virtual InternalBlockDiagramRevision InternalBlockDiagram
		{
			get
			{
				IElementRevision parent = Instance?.Parent;
				if (parent == null)
				{
					return null;
				}
				IAbstractDiagramRevision abstractDiagramRevision = parent as IAbstractDiagramRevision;
				if (abstractDiagramRevision == null)
				{
					abstractDiagramRevision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
				}
				if (abstractDiagramRevision != null && abstractDiagramRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
				{
					return new InternalBlockDiagramRevision(RiaSession, abstractDiagramRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// The five Source properties each resolve Instance.Source the same way but compare
		/// SubtypeName with a different node type name. For example, a source whose SubtypeName is
		/// the PortNode name makes SourcePortNode return a wrapper, while SourceBlockNode,
		/// SourceReferenceNode, SourcePortPartNode and SourcePartNode all return null.
		/// </summary>
		public virtual PortNodeRevision SourcePortNode
		{
			get
			{
				IDiagramElementRevision source = Instance?.Source;
				if (source == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = source as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					// The source is re-queried as a node revision by its Id and
					// ContextRevisionPointId when the direct cast to IAbstractDiagramNodeRevision
					// fails.
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, source.Id, source.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode")
				{
					return new PortNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// Non-null only when the source node's subtype is BlockNode. A null source, a failed query
		/// or any other subtype gives null.
		/// </summary>
		public virtual BlockNodeRevision SourceBlockNode
		{
			get
			{
				IDiagramElementRevision source = Instance?.Source;
				if (source == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = source as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, source.Id, source.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
				{
					return new BlockNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// Non-null only when the source node's subtype is ReferenceNode.
		/// </summary>
		public virtual ReferenceNodeRevision SourceReferenceNode
		{
			get
			{
				IDiagramElementRevision source = Instance?.Source;
				if (source == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = source as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, source.Id, source.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
				{
					return new ReferenceNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// Non-null only when the source node's subtype is PortPartNode. This is a separate name
		/// from PortNode, so the two never match the same node.
		/// </summary>
		public virtual PortPartNodeRevision SourcePortPartNode
		{
			get
			{
				IDiagramElementRevision source = Instance?.Source;
				if (source == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = source as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, source.Id, source.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode")
				{
					return new PortPartNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// Non-null only when the source node's subtype is PartNode.
		/// </summary>
		public virtual PartNodeRevision SourcePartNode
		{
			get
			{
				IDiagramElementRevision source = Instance?.Source;
				if (source == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = source as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, source.Id, source.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
				{
					return new PartNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// The five Target properties mirror the Source ones on Instance.Target. A caller that
		/// wants the typed target checks each in turn, and at most one of them is non-null for a
		/// given edge.
		/// </summary>
		public virtual PortNodeRevision TargetPortNode
		{
			get
			{
				IDiagramElementRevision target = Instance?.Target;
				if (target == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = target as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					// The target is re-queried at its own revision point when it is not already a
					// node revision.
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode")
				{
					return new PortNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// Non-null only when the target node's subtype is BlockNode.
		/// </summary>
		public virtual BlockNodeRevision TargetBlockNode
		{
			get
			{
				IDiagramElementRevision target = Instance?.Target;
				if (target == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = target as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
				{
					return new BlockNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// Non-null only when the target node's subtype is ReferenceNode.
		/// </summary>
		public virtual ReferenceNodeRevision TargetReferenceNode
		{
			get
			{
				IDiagramElementRevision target = Instance?.Target;
				if (target == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = target as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
				{
					return new ReferenceNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// Non-null only when the target node's subtype is PortPartNode.
		/// </summary>
		public virtual PortPartNodeRevision TargetPortPartNode
		{
			get
			{
				IDiagramElementRevision target = Instance?.Target;
				if (target == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = target as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode")
				{
					return new PortPartNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}

		/// <summary>
		/// Non-null only when the target node's subtype is PartNode. Like every getter here, it
		/// builds a fresh wrapper on each read, so two reads give separate objects over the same
		/// revision.
		/// </summary>
		public virtual PartNodeRevision TargetPartNode
		{
			get
			{
				IDiagramElementRevision target = Instance?.Target;
				if (target == null)
				{
					return null;
				}
				IAbstractDiagramNodeRevision abstractDiagramNodeRevision = target as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
				{
					return new PartNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				return null;
			}
		}
	}
}
