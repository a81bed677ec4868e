/*
 * Exposes one revision of a diagram edge as a typed aggregation link, wrapping the
 * IAbstractDiagramEdgeRevision it is built with. Plain members such as Id, Name and StereoType
 * read straight through to that instance. The navigation properties all follow one pattern: take
 * the related element from the instance, use it directly if it already has the needed interface,
 * otherwise query it through EntityService by Id and ContextRevisionPointId, and then wrap it only
 * when its SubtypeName matches the expected class. A related element of any other subtype yields
 * null rather than an exception.
 */
using System;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
  [RevisionOfDomainEntityWrapper(typeof(ClassAggregationLink))]
  public class ClassAggregationLinkRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Kept so that navigation properties can pass it to EntityService.QueryEntity and to the
    /// revision wrappers they create.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    public IAbstractDiagramEdgeRevision Instance { get; private set; }

    /// <summary>
    /// Falls back to 0 when Instance is null; Version below does the same.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id => Instance != null ? Instance.Id : 0;

    [DomainElementInstanceProperty]
    public long Version => Instance != null ? Instance.Version : 0;

    public override object GetInstance() => Instance;

    /// <summary>
    /// Unlike Id and Version, this reads Instance with no null check and relies on the constructor
    /// guard.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name => Instance.Name;

    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType => Instance.StereoType;

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

    /// <summary>
    /// Both arguments are required, and null throws ArgumentNullException. Every navigation
    /// property later depends on this session and instance.
    /// </summary>
    public ClassAggregationLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
    {
      if (session == null)
        throw new ArgumentNullException(nameof (session));
      if (instance == null)
        throw new ArgumentNullException(nameof (instance));
      this.RiaSession = session;
      this.Instance = instance;
    }

    [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
    public virtual IAggregationRevision Aggregation
    {
      get
      {
        IDiagramElementRevision instance = Instance;
        IElementRevision instance1 = instance != null ? instance.SemanticElement : null;
        // With no instance or no semantic element, the result is null.
        if (instance1 == null)
          return null;
        // The semantic element is returned as is when it already implements IAggregationRevision.
        // Otherwise it is fetched again as that interface at its own revision point, and the query
        // result may itself be null.
        return instance1 as IAggregationRevision ?? EntityService.QueryEntity<IAggregationRevision>(this.RiaSession, instance1.Id, instance1.ContextRevisionPointId);
      }
    }

    [Subsets(typeof(IAbstractDiagramEdgeRevision), "TopmostSharedPart", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassAggregationSharedPartRevision")]
    public virtual ClassAggregationSharedPartRevision TopmostAggrSharedPart
    {
      get
      {
        IAbstractSharedEdgePartRevision instance = this.Instance?.TopmostSharedPart;
        if (instance == null)
          return null;
        IAbstractSharedEdgePartRevision entity = instance ?? EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(this.RiaSession, instance.Id, instance.ContextRevisionPointId);
        // The shared part is wrapped only when its SubtypeName exactly equals the full
        // ClassAggregationSharedPart type name; a shared part of any other subtype gives null.
        return entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart" ? new ClassAggregationSharedPartRevision(this.RiaSession, entity) : null;
      }
    }

    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
    public virtual ClassDiagramRevision ClassDiagram
    {
      get
      {
        IDiagramElementRevision instance = Instance;
        IElementRevision parent = instance != null ? instance.Parent : null;
        if (parent == null)
          return null;
        // The parent is used directly when it is already an IAbstractDiagramRevision, and
        // otherwise it is queried by its Id within its ContextRevisionPointId.
        IAbstractDiagramRevision entity = parent as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
        // A parent that is a diagram of any subtype other than ClassDiagram gives null, so callers
        // must handle null even when the edge has a parent.
        return entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram" ? new ClassDiagramRevision(this.RiaSession, entity) : null;
      }
    }

    public virtual ClassNodeRevision CommonClassNode
    {
      get
      {
        // Starts from the instance's CommonElement and follows the same cast, query and subtype
        // check as SourceNode and TargetNode.
        IDiagramElementRevision p = Instance?.CommonElement;
        if (p == null)
          return null;
        IAbstractDiagramNodeRevision entity = p as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
        return entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode" ? new ClassNodeRevision(this.RiaSession, entity) : null;
      }
    }

    public virtual ClassNodeRevision SourceNode
    {
      get
      {
        IDiagramElementRevision p = Instance?.Source;
        if (p == null)
          return null;
        IAbstractDiagramNodeRevision entity = p as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
        // Only a node whose SubtypeName equals the full ClassNode type name is wrapped. For
        // example, a source node of another subtype makes this property return null.
        return entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode" ? new ClassNodeRevision(this.RiaSession, entity) : null;
      }
    }

    public virtual ClassNodeRevision TargetNode
    {
      get
      {
        IDiagramElementRevision p = Instance?.Target;
        if (p == null)
          return null;
        IAbstractDiagramNodeRevision entity = p as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
        // Same check as SourceNode, applied to the edge's Target element.
        return entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode" ? new ClassNodeRevision(this.RiaSession, entity) : null;
      }
    }

  }
}
