/*
 * Wraps one revision of a diagram edge and exposes its element data and its links to other model
 * elements as typed revision wrappers. The constructor stores a RiaSession and the wrapped edge
 * revision; every navigation property then uses both. Each navigation getter takes a related
 * element from the edge (its semantic element, parent, source or target). It uses that element
 * directly when it already has the needed interface, otherwise fetches it through EntityService by
 * id and revision point. It then returns a new wrapper only when the element's SubtypeName matches
 * one fixed, fully qualified name. Nothing is cached, so each read repeats this lookup.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  /// <summary>
  /// The two attributes tie this wrapper to GeneralisationRelationshipLink and to
  /// IAbstractDiagramEdgeRevision, the interface its Instance is typed as.
  /// </summary>
  [RevisionOfDomainEntityWrapper(typeof(GeneralisationRelationshipLink))]
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
  public class GeneralisationRelationshipLinkRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Set once by the constructor and never null afterwards; it is handed to every EntityService
    /// query and to every wrapper this class creates, so related wrappers share the same session.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    /// The wrapped edge revision, set once by the constructor and never null; all properties below
    /// read from it.
    /// </summary>
    public IAbstractDiagramEdgeRevision Instance { get; private set; }
    /// <summary>
    /// Returns Instance.Id only when Instance also implements IElementRevision; any other edge
    /// revision yields 0 rather than throwing.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        if (Instance is IElementRevision)
        {
          return Instance.Id;
        }
        return 0;
      }
    }
    /// <summary>
    /// Same guard as Id: 0 unless Instance implements IElementRevision.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        if (Instance is IElementRevision)
        {
          return Instance.Version;
        }
        return 0;
      }
    }
    /// <summary>
    /// Hands back the wrapped edge revision itself, not a copy or a wrapper.
    /// </summary>
    public override object GetInstance()
    {
      return Instance;
    }
    /// <summary>
    /// Expects Instance to implement IElementRevision: the as-cast result is used without a null
    /// check, unlike the 0 fallback in Id and Version.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        var v = ( Instance as IElementRevision );
        return v.Name;
      }
    }
    /// <summary>
    /// Reads through the IElementRevision cast with no null check, as Name does.
    /// </summary>
    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
      get
      {
        var v = ( Instance as IElementRevision );
        return v.StereoType;
      }
    }
    /// <summary>
    /// Passes through the collection held by the element revision; being read-only, callers cannot
    /// add or remove properties through it.
    /// </summary>
    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get
      {
        var v = ( Instance as IElementRevision );
        return v.AllProperties;
      }
    }
    /// <summary>
    /// Both arguments are checked before anything is stored, so a constructed wrapper always has a
    /// session and an instance for the lazy lookups below.
    /// </summary>
    public GeneralisationRelationshipLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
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
      this.Instance = instance;
    }
    /// <summary>
    /// Resolves the edge's semantic element as a dependency revision and wraps it only if its
    /// SubtypeName is the GeneralisationRelationship name. A semantic element of any other subtype,
    /// or none at all, gives null.
    /// </summary>
    [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
    public virtual GeneralisationRelationshipRevision GeneralisationRelationship
    {
      get
      {
        var v = Instance as IDiagramElementRevision;
        // Null when Instance is not a diagram element revision or has no semantic element; both
        // cases end in null on the next line.
        var i = v == null ? null : v.SemanticElement;
        if (i == null) return null;
        var d = i as IDomainDependencyRevision;
        if (d == null)
        {
          // Fallback when the element object lacks the dependency interface: the same element is
          // fetched by its Id at its ContextRevisionPointId, so the result comes from the same
          // revision point as the edge. The query may still return null, which the next check
          // handles.
          d = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        // Exact ordinal string comparison against the full type name, so a different namespace or
        // casing counts as no match and yields null.
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")
        {
          // A fresh wrapper is built on every read, sharing this wrapper's session, so two reads
          // return equal data but different objects.
          return new GeneralisationRelationshipRevision(RiaSession, d);
        }
        return null;
      }
    }
    /// <summary>
    /// Reads the edge's Parent, not its semantic element, and wraps it only when its SubtypeName
    /// names a BlockDiagram.
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
    public virtual BlockDiagramRevision BlockDiagram
    {
      get
      {
        var v = Instance as IDiagramElementRevision;
        var i = v == null ? null : v.Parent;
        if (i == null) return null;
        var d = i as IAbstractDiagramRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
        {
          return new BlockDiagramRevision(RiaSession, d);
        }
        return null;
      }
    }
    /// <summary>
    /// Uses the same Parent as BlockDiagram but a different subtype name. Since one parent has one
    /// SubtypeName, at most one of these two properties is non-null for a given edge.
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
    public virtual InternalBlockDiagramRevision InternalBlockDiagram
    {
      get
      {
        var v = Instance as IDiagramElementRevision;
        var i = v == null ? null : v.Parent;
        if (i == null) return null;
        var d = i as IAbstractDiagramRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
        {
          return new InternalBlockDiagramRevision(RiaSession, d);
        }
        return null;
      }
    }
    /// <summary>
    /// Each Target… property in this group reads the edge's Source end. It tries the node interface
    /// first, then queries by id, and returns a wrapper only for its own subtype name. Example: if
    /// Source has SubtypeName ending in BlockNode, TargetBlockNode returns a BlockNodeRevision
    /// while TargetSignalNode, TargetFlowSpecificationNode, TargetBlockValueTypeNode and
    /// TargetBlockInterfaceNode all return null.
    /// </summary>
    public virtual SignalNodeRevision TargetSignalNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Source;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          // Each of these properties may issue its own query for the same Source element. Reading
          // several of them on one edge repeats the lookup each time.
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode")
        {
          return new SignalNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    public virtual FlowSpecificationNodeRevision TargetFlowSpecificationNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Source;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode")
        {
          return new FlowSpecificationNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    public virtual BlockNodeRevision TargetBlockNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Source;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
        {
          return new BlockNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    public virtual BlockValueTypeNodeRevision TargetBlockValueTypeNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Source;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode")
        {
          return new BlockValueTypeNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    public virtual BlockInterfaceNodeRevision TargetBlockInterfaceNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Source;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode")
        {
          return new BlockInterfaceNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    /// <summary>
    /// Each Source… property in this group reads the edge's Target end, with the same cast, query
    /// fallback and subtype match as the group above. Again at most one of them returns a wrapper
    /// for a given edge.
    /// </summary>
    public virtual SignalNodeRevision SourceSignalNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Target;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode")
        {
          return new SignalNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    public virtual FlowSpecificationNodeRevision SourceFlowSpecificationNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Target;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode")
        {
          return new FlowSpecificationNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    public virtual BlockNodeRevision SourceBlockNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Target;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
        {
          return new BlockNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    public virtual BlockValueTypeNodeRevision SourceBlockValueTypeNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Target;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode")
        {
          return new BlockValueTypeNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    public virtual BlockInterfaceNodeRevision SourceBlockInterfaceNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Target;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode")
        {
          return new BlockInterfaceNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
    /// <summary>
    /// Appears only in the Source… group: a Target end whose subtype is GeneralisationSetNode
    /// resolves here, while every Target… property returns null for such a node.
    /// </summary>
    public virtual GeneralisationSetNodeRevision SourceGeneralisationSetNode
    {
      get
      {
        var v = Instance as IAbstractDiagramEdgeRevision;
        var i = v == null ? null : v.Target;
        if (i == null) return null;
        var d = i as IAbstractDiagramNodeRevision;
        if (d == null)
        {
          d = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, i.Id, i.ContextRevisionPointId);
        }
        if (d != null && d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode")
        {
          return new GeneralisationSetNodeRevision(RiaSession, d);
        }
        return null;
      }
    }
  }
}
