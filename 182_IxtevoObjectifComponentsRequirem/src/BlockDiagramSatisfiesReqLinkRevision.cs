/*
 * Wraps one diagram-edge revision as a read-only view of a link from a block node to a requirement
 * node, bound to one RiaSession. The constructor stores the session and the edge; plain properties
 * read straight from the edge. Each navigation property follows one edge reference
 * (SemanticElement, Target, Parent or Source) and uses it directly if it already has the needed
 * revision interface, otherwise it re-queries EntityService. It returns a wrapper only when
 * SubtypeName names the expected kind. Requirement-side results are constructed here, while
 * block-side results come from EntityService.GetWrapperInstance by type name and are returned
 * untyped; nothing is cached, so every read repeats the lookup.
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
/// Revision wrapper for a link by which a block node satisfies a requirement node. 
/// </summary>
[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
[RevisionOfDomainEntityWrapper(typeof(BlockDiagramSatisfiesReqLink))]
public class BlockDiagramSatisfiesReqLinkRevision : AbstractDomainEntityWrapperRevision
{
	/// <summary>
	/// Passed to every EntityService call and to every wrapper this class creates, so related
	/// revisions are resolved in the same session.
	/// </summary>
	protected RiaSession RiaSession { get; private set; }

	/// <summary>
	/// Non-null once constructed, because the constructor rejects null and the setter is private;
	/// every other member reads from it.
	/// </summary>
	public IAbstractDiagramEdgeRevision Instance { get; private set; }

	[DomainElementInstanceProperty]
	public long Id
	{
		// Reports 0 instead of throwing when Instance is null; Version below does the same.
		get { return Instance != null ? Instance.Id : 0; }
	}

	[DomainElementInstanceProperty]
	public long Version
	{
		get { return Instance != null ? Instance.Version : 0; }
	}

	/// <summary>
	/// Hands back the underlying edge revision, not this wrapper.
	/// </summary>
	public override object GetInstance()
	{
		return Instance;
	}

  	[DomainElementInstanceProperty]
	public string Name
	{
		// Dereferences Instance without a check, as do StereoType and AllProperties, relying on
		// the constructor's non-null rule.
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
	/// Both arguments are required; session is checked first, so if both are null the exception
	/// names session.
	/// </summary>
	public BlockDiagramSatisfiesReqLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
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

[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision")]
		public virtual SatisfiesReqRshipRevision SatisfiesReqRship
		{
			get 
			{
				
				// A null semantic element means the edge carries no relationship, so the property
				// yields null without querying.
				var semanticElement = Instance?.SemanticElement;
		
				if (semanticElement == null)
				{
					return null;
				}
				var domainDependencyRevision = semanticElement as IDomainDependencyRevision;
				if (domainDependencyRevision == null)
				{
					// When the reference lacks the dependency interface, the same entity is
					// fetched by Id at its ContextRevisionPointId, keeping the result at the
					// edge's revision point.
					domainDependencyRevision = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, semanticElement.Id, semanticElement.ContextRevisionPointId);
				}
				// The subtype must match this exact string; any other dependency subtype, or a
				// failed query, yields null rather than a wrapper.
				if (domainDependencyRevision != null && domainDependencyRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship")
				{
					return new SatisfiesReqRshipRevision(RiaSession, domainDependencyRevision);
				}
				
				return null;
		
	}
}

		public virtual RequirementNodeRevision RequirementNode
		{
			get 
			{
				
				// The edge's target end is expected to be the requirement node; a target of any
				// other subtype yields null.
				var target = Instance?.Target;
		
				if (target == null)
				{
					return null;
				}
				var abstractDiagramNodeRevision = target as IAbstractDiagramNodeRevision;
				if (abstractDiagramNodeRevision == null)
				{
					abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, target.Id, target.ContextRevisionPointId);
				}
				if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
				{
					return new RequirementNodeRevision(RiaSession, abstractDiagramNodeRevision);
				}
				
				return null;
		
	}
}

[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper BlockDiagram
		{
			get 
			{
				
				var parent = Instance?.Parent;
		
				if (parent == null)
				{
					return null;
				}
				IDiagramElementRevision diagramElementRevision = null;
				var asIDiagramElementRevision = parent as IDiagramElementRevision;
				// Takes the reference itself if it is already an IDiagramElementRevision and
				// queries only otherwise.
				diagramElementRevision = asIDiagramElementRevision ?? (EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId));
				// The null-conditional turns a failed query into a false comparison, so the getter
				// falls through to null.
				if (diagramElementRevision?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
				{
					// The block-side wrapper is obtained by type name through EntityService rather
					// than constructed here, hence the untyped IDomainEntityWrapper return.
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", diagramElementRevision);
				}
				
				return null;
		
	}
}

		public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper BlockNode
		{
			get 
			{
				
				// The edge's source end is expected to be the block node; resolution mirrors
				// BlockDiagram but reads Source instead of Parent.
				var source = Instance?.Source;
		
				if (source == null)
				{
					return null;
				}
				IDiagramElementRevision diagramElementRevision = null;
				var asIDiagramElementRevision = source as IDiagramElementRevision;
				if (asIDiagramElementRevision != null)
				{
					diagramElementRevision = asIDiagramElementRevision;
				}
				else
				{
					diagramElementRevision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, source.Id, source.ContextRevisionPointId);
				}
				// For example, a source whose SubtypeName is the RequirementNode string fails this
				// test and yields null.
				if (diagramElementRevision?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision", diagramElementRevision);
				}
				
				return null;
		
	}
}

}
}
