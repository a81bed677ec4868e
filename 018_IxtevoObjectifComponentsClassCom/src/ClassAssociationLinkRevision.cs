/*
 * Exposes one revision of a diagram edge as a typed association link over the
 * IAbstractDiagramEdgeRevision passed in. Simple members forward to that instance. Each navigation
 * property resolves a related element by casting it, or by querying EntityService with its Id and
 * ContextRevisionPointId. The result is wrapped in a class revision type only when its SubtypeName
 * string matches, and otherwise the property returns null.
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
  [RevisionOfDomainEntityWrapper(typeof(ClassAssociationLink))]
  public class ClassAssociationLinkRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Passed on to EntityService queries and to the wrappers that navigation properties build.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    public IAbstractDiagramEdgeRevision Instance { get; private set; }

    /// <summary>
    /// Returns 0 rather than throwing when Instance is null, as Version does.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id => Instance != null ? Instance.Id : 0;

    [DomainElementInstanceProperty]
    public long Version => Instance != null ? Instance.Version : 0;

    public override object GetInstance() => Instance;

    /// <summary>
    /// Name, StereoType and AllProperties dereference Instance directly and depend on the
    /// constructor rejecting null.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name => Instance.Name;

    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType => Instance.StereoType;

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

    /// <summary>
    /// Throws ArgumentNullException for a null session or instance, so every later member starts
    /// from a set pair.
    /// </summary>
    public ClassAssociationLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
    {
      if (session == null)
        throw new ArgumentNullException(nameof (session));
      if (instance == null)
        throw new ArgumentNullException(nameof (instance));
      this.RiaSession = session;
      this.Instance = instance;
    }

    [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
    public virtual IAssociationRevision Association
    {
      get
      {
        IDiagramElementRevision instance = Instance;
        IElementRevision instance1 = instance != null ? instance.SemanticElement : null;
        if (instance1 == null)
          return null;
        // The semantic element is used directly if it implements IAssociationRevision, and
        // otherwise it is re-read as that interface at its own revision point. Either way the
        // result may be null.
        return instance1 as IAssociationRevision ?? EntityService.QueryEntity<IAssociationRevision>(this.RiaSession, instance1.Id, instance1.ContextRevisionPointId);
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
        IAbstractDiagramRevision entity = parent as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
        // The parent is wrapped only when its SubtypeName is exactly the full ClassDiagram type
        // name; other diagram subtypes give null.
        return entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram" ? new ClassDiagramRevision(this.RiaSession, entity) : null;
      }
    }

    public virtual ClassNodeRevision SourceNode
    {
      get
      {
        IDiagramElementRevision p = Instance?.Source;
        if (p == null)
          return null;
        // When the source is not already an IAbstractDiagramNodeRevision, it is queried by Id and
        // revision point before the subtype check.
        IAbstractDiagramNodeRevision entity = p as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
        // Returns null for a source whose SubtypeName is not the full ClassNode type name.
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
        // Same resolution as SourceNode, applied to Target. A target of another subtype gives
        // null.
        return entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode" ? new ClassNodeRevision(this.RiaSession, entity) : null;
      }
    }

  }
}
