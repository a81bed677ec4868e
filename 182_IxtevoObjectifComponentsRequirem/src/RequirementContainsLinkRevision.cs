/*
 * Wraps one diagram-edge revision as a read-only view of a containment link between requirement
 * nodes, bound to one RiaSession. The constructor stores the session and the edge, and plain
 * properties read straight from the edge. Each navigation property follows one edge reference:
 * SemanticElement for the relationship, Parent for the owning diagram, and Source and Target for
 * the two ends. It casts that reference to the needed revision interface or re-queries
 * EntityService, then wraps the result only when SubtypeName matches the expected kind. The owner
 * is offered two ways: as a requirements diagram built here, or as a block diagram fetched untyped
 * through EntityService.GetWrapperInstance. No result is cached.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
using System.Collections.ObjectModel;

    /// <summary>
/// Revision wrapper for a containment link between requirement nodes in a requirements diagram. 
/// </summary>
[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
[RevisionOfDomainEntityWrapper(typeof(RequirementContainsLink))]
public class RequirementContainsLinkRevision : AbstractDomainEntityWrapperRevision
{
	/// <summary>
	/// Shared by every EntityService lookup and every wrapper created below, so all navigation
	/// stays in one session.
	/// </summary>
	protected RiaSession RiaSession { get; private set; }

	/// <summary>
	/// Non-null once constructed, since the constructor rejects null and the setter is private; all
	/// properties derive from it.
	/// </summary>
	public IAbstractDiagramEdgeRevision Instance { get; private set; }

	[DomainElementInstanceProperty]
	public long Id
	{
		// Falls back to 0 when Instance is null; Version below behaves the same way.
		get { return Instance != null ? Instance.Id : 0; }
	}

	[DomainElementInstanceProperty]
	public long Version
	{
		get { return Instance != null ? Instance.Version : 0; }
	}

	/// <summary>
	/// Returns the raw edge revision that this wrapper reads from.
	/// </summary>
	public override object GetInstance()
	{
		return Instance;
	}

  	[DomainElementInstanceProperty]
	public string Name
	{
		// Unlike Id and Version, this reads Instance without a null check, as do StereoType and
		// AllProperties.
		get { return Instance.Name; }
	}

	[Subsets(typeof(IElementRevision), "StereoType")]
	public IStereoTypeRevision StereoType
	{
		get { return Instance.StereoType; }
	}

	[Subsets(typeof(IElementRevision), "AllProperties")]
	public ReadOnlyCollection<IPropertyRevision> AllProperties
	{
		get { return Instance.AllProperties; }
	}


	/// <summary>
	/// Rejects a null session before a null instance, so when both are missing the exception names
	/// session.
	/// </summary>
	public RequirementContainsLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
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

[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ContainsReqRshipRevision")]
		public virtual ContainsReqRshipRevision ContainsReqRship
		{
			get 
			{
				
				// With no semantic element the link has no relationship to wrap, and the getter
				// returns null without a query.
				var semanticElement = Instance?.SemanticElement;
		
				if (semanticElement == null)
				{
					return null;
				}
				var domainDependencyRevision = semanticElement as IDomainDependencyRevision;
				if (domainDependencyRevision == null)
				{
					// Used only when the reference lacks IDomainDependencyRevision; the entity is
					// reloaded by Id at its ContextRevisionPointId.
					domainDependencyRevision = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, semanticElement.Id, semanticElement.ContextRevisionPointId);
				}
				// Only the ContainsReqRship subtype is wrapped; a different dependency subtype, or
				// a query that returns null, yields null.
				if (domainDependencyRevision != null && domainDependencyRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship")
				{
					return new ContainsReqRshipRevision(RiaSession, domainDependencyRevision);
				}
				
				return null;
		
	}
}

[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual RequirementsDiagramRevision RequirementsDiagram
		{
			get 
			{
				
				// Reads Parent, the same reference that BlockDiagram reads; the two getters test
				// for different subtype strings.
				var parent = Instance?.Parent;
		
				if (parent == null)
				{
					return null;
				}
				var abstractDiagramRevision = parent as IAbstractDiagramRevision;
				if (abstractDiagramRevision == null)
				{
					// The parent is reloaded as an IAbstractDiagramRevision when the held
					// reference does not already implement it.
					abstractDiagramRevision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
				}
				// For example, a parent whose SubtypeName is the BlockDiagram string fails here
				// and yields null, while BlockDiagram can still resolve it.
				if (abstractDiagramRevision != null && abstractDiagramRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
				{
					return new RequirementsDiagramRevision(RiaSession, abstractDiagramRevision);
				}
				
				return null;
		
	}
}

	// Source - could be a requirement node. 
		public virtual RequirementNodeRevision SourceNode
		{
			get 
			{
				
				// The source end is wrapped only if it resolves to the RequirementNode subtype;
				// any other node kind gives null.
				var source = Instance?.Source;
		
				if (source == null)
				{
					return null;
				}
				var abstractDiagramNodeRevision = source as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					// Reloads the source at its own ContextRevisionPointId when the reference is
					// not already a diagram-node revision.
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, source.Id, source.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
				{
					return new RequirementNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				
				return null;
		
	}
}

	// Target - could be a requirement node. 
		public virtual RequirementNodeRevision TargetNode
		{
			get 
			{
				
				// Same resolution as SourceNode, applied to the target end, so a link with a
				// non-requirement target returns null here.
				var target = Instance?.Target;
		
				if (target == null)
				{
					return null;
				}
				var abstractDiagramNodeRevision = target as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					// The query keys on the target's Id and ContextRevisionPointId, so the node is
					// read at the revision point the edge refers to.
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
				{
					return new RequirementNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				
				return null;
		
	}
}

	// A block diagram in case this is linked from a matching node in a block diagram. 
	[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper BlockDiagram
		{
			get 
			{
				
				// A missing parent short-circuits to null before any cast or query.
				var parent = Instance?.Parent;
		
				if (parent == null)
				{
					return null;
				}
				IDiagramElementRevision diagramElementRevision = null;
				var asIDiagramElementRevision = parent as IDiagramElementRevision;
				// Uses the parent itself when it already is an IDiagramElementRevision and queries
				// EntityService only otherwise.
				diagramElementRevision = asIDiagramElementRevision ?? (EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId));
				// The null-conditional makes a failed query compare unequal, so the getter falls
				// through to null.
				if (diagramElementRevision?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
				{
					// The wrapper is created by type name through EntityService rather than
					// constructed here, which is why the property is typed as
					// IDomainEntityWrapper.
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", diagramElementRevision);
				}
				
				return null;
		
	}
}

}
}
