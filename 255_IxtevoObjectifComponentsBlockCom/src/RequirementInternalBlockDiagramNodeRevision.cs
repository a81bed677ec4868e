/*
 * Exposes one revision of a diagram node that stands for an internal block diagram. The
 * constructor keeps the session and the node revision. InternalBlockDiagram follows
 * SemanticElement to a diagram revision and wraps it only when its subtype is
 * InternalBlockDiagram; any other case returns null.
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
  /// Wraps one revision of a node that shows a InternalBlockDiagram in another diagram (the revision twin of RequirementInternalBlockDiagramNode, shaped as RequirementPackageDiagramNodeRevision).
  /// </summary>
  [RevisionOfDomainEntityWrapper(typeof(RequirementInternalBlockDiagramNode))]
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
  public class RequirementInternalBlockDiagramNodeRevision : AbstractDomainEntityWrapperRevision
  {
    protected RiaSession RiaSession { get; private set; }

    public IAbstractDiagramNodeRevision Instance { get; private set; }

    [DomainElementInstanceProperty]
    public long Id { get { return Instance == null ? 0 : Instance.Id; } }

    [DomainElementInstanceProperty]
    public long Version { get { return Instance == null ? 0 : Instance.Version; } }

    public override object GetInstance()
    {
      return Instance;
    }

    /// <summary>
    /// Null arguments are rejected here, which the members that read Instance and pass RiaSession
    /// on depend on.
    /// </summary>
    public RequirementInternalBlockDiagramNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
    {
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");

      RiaSession = session;
      Instance = instance;
    }

    [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
    public virtual InternalBlockDiagramRevision InternalBlockDiagram
    {
      get
      {
        var objValue = Instance?.SemanticElement;
        if (objValue == null)
        {
          return null;
        }
        // A diagram revision is taken as it is; any other element revision is queried by its Id at
        // its ContextRevisionPointId, keeping the lookup at that revision point.
        var entity = objValue as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, objValue.Id, objValue.ContextRevisionPointId);
        // The full type name must match exactly, so a BlockDiagram behind the same node yields
        // null here.
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
        {
          return new InternalBlockDiagramRevision(RiaSession, entity);
        }
        return null;
      }
    }
  }
}
