/*
 * Exposes one stored revision of a block association edge as a read-only wrapper. The constructor
 * keeps the session and the raw edge revision. Each navigation property reads one reference off
 * that revision and resolves it to the expected revision interface, either directly or through the
 * entity service at the reference's own context revision point. It wraps the result only when its
 * subtype name is the expected block type, and a missing reference or a subtype mismatch yields
 * null rather than an exception.
 */
using System;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  /// <summary>
  /// Wraps one revision of a block association link (the revision twin of BlockAssociationLink, shaped as BlockAggregationLinkRevision).
  /// </summary>
  [RevisionOfDomainEntityWrapper(typeof(BlockAssociationLink))]
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
  public class BlockAssociationLinkRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Passed to every lookup and to each wrapper built here, so navigated revisions share this
    /// session.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    public IAbstractDiagramEdgeRevision Instance { get; private set; }

    /// <summary>
    /// Id and Version read through to the edge revision, with 0 in place of a missing instance.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id { get { return Instance == null ? 0 : Instance.Id; } }

    [DomainElementInstanceProperty]
    public long Version { get { return Instance == null ? 0 : Instance.Version; } }

    public override object GetInstance()
    {
      return Instance;
    }

    public BlockAssociationLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
    {
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");

      RiaSession = session;
      Instance = instance;
    }

    [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationRevision")]
    public virtual BlockAssociationRevision BlockAssociation
    {
      get
      {
        var objValue = Instance?.SemanticElement;
        if (objValue == null)
        {
          return null;
        }
        // A reference that already is a dependency revision is used as it is; otherwise it is
        // loaded by its Id at its ContextRevisionPointId, so the lookup stays within that revision
        // point.
        var entity = objValue as IDomainDependencyRevision ?? EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, objValue.Id, objValue.ContextRevisionPointId);
        // The subtype check is an exact match on the wrapper type's full name, so other dependency
        // kinds give null, and renaming BlockAssociation would stop every match.
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation")
        {
          return new BlockAssociationRevision(RiaSession, entity);
        }
        return null;
      }
    }

    public virtual BlockNodeRevision SourceNode
    {
      get
      {
        var objValue = Instance?.Source;
        if (objValue == null)
        {
          return null;
        }
        // SourceNode and TargetNode resolve their end the same way as BlockAssociation, accepting
        // only nodes whose subtype is BlockNode.
        var entity = objValue as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, objValue.Id, objValue.ContextRevisionPointId);
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
        {
          return new BlockNodeRevision(RiaSession, entity);
        }
        return null;
      }
    }

    public virtual BlockNodeRevision TargetNode
    {
      get
      {
        var objValue = Instance?.Target;
        if (objValue == null)
        {
          return null;
        }
        var entity = objValue as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, objValue.Id, objValue.ContextRevisionPointId);
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
        {
          return new BlockNodeRevision(RiaSession, entity);
        }
        return null;
      }
    }
  }
}
