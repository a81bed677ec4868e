using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaDiagram
{
  public abstract class GraphEdgeViewModel : GraphEdgePartViewModel, IGraphEdgeElementViewModel
  {
    #region Constructors
    protected GraphEdgeViewModel()
    {
      // Relays change notifications so bindings to derived properties refresh; IsMultiEdge is
      // recomputed from TopmostSharedPart, so its change is raised whenever that property changes.
      PropertyChanged += (sender, e) =>
      {
        if (e.PropertyName == "TopmostSharedPart")
        {
          FirePropertyChanged("IsMultiEdge");
        }

        // Common label properties only proxy the source or target label on a multi-edge, so their
        // notifications are raised only while IsMultiEdge is true.
        if (IsMultiEdge)
        {
          if (e.PropertyName == "SourceLabelX" || e.PropertyName == "TargetLabelX")
          {
            FirePropertyChanged("CommonLabelX");
          }

          if (e.PropertyName == "SourceLabelY" || e.PropertyName == "TargetLabelY")
          {
            FirePropertyChanged("CommonLabelY");
          }

          if (e.PropertyName == "IsSourceLabelVisible" || e.PropertyName == "IsTargetLabelVisible")
          {
            FirePropertyChanged("IsCommonLabelVisible");
          }

          if (e.PropertyName == "SourceLabelAnchor" || e.PropertyName == "TargetLabelAnchor")
          {
            FirePropertyChanged("CommonLabelAnchor");
          }
        }
      };
    }
    #endregion Constructors

    #region Fields
    /// <summary>
    /// -1 is the initial value of EdgeLabelSegmentIndex; this class only stores the value and never
    /// reads it itself.
    /// </summary>
    private int _edgeLabelSegmentIndex = -1;
    #endregion Fields

    #region Properties (model)
    public abstract EntityId SourceNodeId { get; set;}
    public abstract string SourceNodeIntermediaryId { get; set;}
    public abstract EntityId TargetNodeId { get; set;}
    public abstract string TargetNodeIntermediaryId { get; set;}
    public virtual string CommonNodeIntermediaryId { get; set;}
    public virtual EntityId CommonNodeId { get; set; }
    #endregion Properties (model)

    #region Properties
    /// <summary>
    /// Yields an empty array, never null, when there is no semantic element or it has no entity id.
    /// </summary>
    public override IEnumerable<EntityId> DevianceCommandContextEntityIds
    {
      get
      {
        if (SemanticElement != null && SemanticElement.EntityId != null)
        {
          return new EntityId[] { SemanticElement.EntityId };
        }
        return new EntityId[0];
      }
    }

    /// <summary>
    /// Edges themselves never report a shared part here; derived classes may override it to expose
    /// the chain.
    /// </summary>
    public override MultiEdgeSharedPartViewModel TopmostSharedPart
    {
      get { return null; }
      set { /* cannot be changed manually on edges */ }
    }

    public virtual ViewModel SemanticElement
    {
      get { return null; }
      set { /* cannot be changed manually on edges */ }
    }

    public virtual EdgeJoinKind CurrentEdgeJoinKind
    {
      // Returns a default-constructed join kind, which matches neither StartVertex nor EndVertex
      // unless the enum's default value is one of them, so the common label getters below then
      // return defaults.
      get { return new EdgeJoinKind(); }
      set { /* not needed in base class */ }
    }

    public EdgeJoinKind TmpEdgeJoinKind { get; set; }

    public bool IsMultiEdge
    {
      // A shared part flagged as temporary does not make this a multi-edge.
      get { return TopmostSharedPart != null && !TopmostSharedPart.IsTemporary; }
    }

    /// <summary>
    /// Returns True, if the edge source is the same as its target. Returns false otherwise,
    /// also if source or target are not set.
    /// </summary>
    public bool IsRecursiveLink
    {
      get
      {
        // Entity ids are compared first, ignoring versions; intermediary ids are used only when
        // either entity id is null.
        if (SourceNodeId != null && TargetNodeId != null)
        {
          return SourceNodeId.EqualsIgnoreVersion(TargetNodeId);
        }
        // Two null or empty intermediary ids never count as equal, so an edge with no ends set is
        // not recursive.
        return (!String.IsNullOrEmpty(SourceNodeIntermediaryId) &&
                !String.IsNullOrEmpty(TargetNodeIntermediaryId) && SourceNodeIntermediaryId.Equals(TargetNodeIntermediaryId));
      }
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Returns the source node amongst the supplied node candidates or the first node, for which the search criteria hold,
    /// from the parent diagram where the node candidates are determined automatically.
    /// If the cache is given, returns instead the cached node for the given edge end, if it exists. Caches edge end nodes.
    /// </summary>
    /// <param name="nodeCandidates"></param>
    /// <param name="cache">Cache that stores the EntityID or intermediaryID of a node as a key with the node as the value</param>
    /// <returns>Source node</returns>
    public GraphNodeViewModel GetSourceNode(IList<GraphNodeViewModel> nodeCandidates, IDictionary<object, GraphNodeViewModel> cache = null)
    {
      // A null candidate list means the whole parent diagram is searched, which needs
      // ParentDiagram to be set.
      if (nodeCandidates == null)
      {
        return GetSourceNode(GetAllNodes(), cache);
      }

      GraphNodeViewModel foundNode = null;

      // The entity id is tried first as key, then the intermediary id; both kinds of key share one
      // dictionary.
      if (cache != null)
      {
        if (SourceNodeId != null && cache.TryGetValue(SourceNodeId, out foundNode))
        {
          return foundNode;
        }
        if (SourceNodeIntermediaryId != null && cache.TryGetValue(SourceNodeIntermediaryId, out foundNode))
        {
          return foundNode;
        }
      }

      // A node matches on either id; the first match in list order wins.
      foundNode = nodeCandidates.FirstOrDefault(n =>
        (n.EntityId != null && SourceNodeId != null && n.EntityId.EqualsIgnoreVersion(SourceNodeId)) ||
        (n.IntermediaryId != null && SourceNodeIntermediaryId != null && n.IntermediaryId == SourceNodeIntermediaryId));

      // The result is cached even when it is null, so later lookups also return null without
      // searching again. Dictionary.Add throws if the key is already present, which cannot happen
      // after a failed TryGetValue on the same key.
      if (cache != null)
      {
        if (SourceNodeId != null)
        {
          cache.Add(SourceNodeId, foundNode);
        }
        else if (SourceNodeIntermediaryId != null)
        {
          cache.Add(SourceNodeIntermediaryId, foundNode);
        }
      }

      return foundNode;
    }

    /// <summary>
    /// Same matching as the overload above, with no cache and always over every node of the parent
    /// diagram.
    /// </summary>
    public GraphNodeViewModel GetSourceNode()
    {
      return GetAllNodes().FirstOrDefault(n => 
        (n.EntityId != null && SourceNodeId != null && n.EntityId.EqualsIgnoreVersion(SourceNodeId)) ||
        (n.IntermediaryId != null && SourceNodeIntermediaryId != null && n.IntermediaryId == SourceNodeIntermediaryId));
    }

    /// <summary>
    /// Returns the target node amongst the supplied node candidates or the first node, for which the search criteria hold,
    /// from the parent diagram where the node candidates are determined automatically.
    /// If the cache is given, returns instead the cached node for the given edge end, if it exists. Caches edge end nodes.
    /// </summary>
    /// <param name="nodeCandidates"></param>
    /// <param name="cache">Cache that stores the EntityID or intermediaryID of a node as a key with the node as the value</param>
    /// <returns>Target node</returns>
    public GraphNodeViewModel GetTargetNode(IList<GraphNodeViewModel> nodeCandidates, IDictionary<object, GraphNodeViewModel> cache = null)
    {
      // Mirrors GetSourceNode for the target end, including caching of null results.
      if (nodeCandidates == null)
      {
        return GetTargetNode(GetAllNodes(), cache);
      }

      GraphNodeViewModel foundNode = null;

      if (cache != null)
      {
        if (TargetNodeId != null && cache.TryGetValue(TargetNodeId, out foundNode))
        {
          return foundNode;
        }
        if (TargetNodeIntermediaryId != null && cache.TryGetValue(TargetNodeIntermediaryId, out foundNode))
        {
          return foundNode;
        }
      }

      foundNode = nodeCandidates.FirstOrDefault(n =>
        (n.EntityId != null && TargetNodeId != null && n.EntityId.EqualsIgnoreVersion(TargetNodeId)) ||
        (n.IntermediaryId != null && TargetNodeIntermediaryId != null && n.IntermediaryId == TargetNodeIntermediaryId));

      if (cache != null)
      {
        if (TargetNodeId != null)
        {
          cache.Add(TargetNodeId, foundNode);
        }
        else if (TargetNodeIntermediaryId != null)
        {
          cache.Add(TargetNodeIntermediaryId, foundNode);
        }
      }

      return foundNode;
    }

    public GraphNodeViewModel GetTargetNode()
    {
      return GetAllNodes().FirstOrDefault(n => 
        (n.EntityId != null && TargetNodeId != null && n.EntityId.EqualsIgnoreVersion(TargetNodeId)) ||
        (n.IntermediaryId != null && TargetNodeIntermediaryId != null && n.IntermediaryId == TargetNodeIntermediaryId));
    }

    /// <summary>
    /// Unlike the source and target lookups, the common node is never cached.
    /// </summary>
    public GraphNodeViewModel GetCommonNode(IList<GraphNodeViewModel> nodeCandidates)
    {
      if (nodeCandidates == null)
      {
        return GetCommonNode(GetAllNodes());
      }

      return nodeCandidates.FirstOrDefault(n =>
       (n.EntityId != null && CommonNodeId != null && n.EntityId.EqualsIgnoreVersion(CommonNodeId)) ||
       (n.IntermediaryId != null && CommonNodeIntermediaryId != null && n.IntermediaryId == CommonNodeIntermediaryId));
    }

    public GraphNodeViewModel GetCommonNode()
    {
      return GetAllNodes().FirstOrDefault(n => 
        (n.EntityId != null && CommonNodeId != null && n.EntityId.EqualsIgnoreVersion(CommonNodeId)) ||
        (n.IntermediaryId != null && CommonNodeIntermediaryId != null && n.IntermediaryId == CommonNodeIntermediaryId));
    }

    //needed in RuntimePoint in order to draw the order trace on the lowest hierachy level in the diagram and keep the highest zIndex for the edges themselves
    public long ZIndex
    {
      // Constant -1 keeps traces drawn below the edges, which take the higher z-indices.
      get { return -1; }
    }

    public virtual double DefaultLabelEdgeDistance { get { return 10; } }
    public virtual double DefaultLabelNodeDistance { get { return 15; } }

    public virtual double EdgeLabelX    { get; set; }
    public virtual double EdgeLabelY    { get; set; }
    public virtual double SourceLabelX  { get; set; }
    public virtual double SourceLabelY  { get; set; }
    public virtual double TargetLabelX  { get; set; }
    public virtual double TargetLabelY  { get; set; }

    public virtual bool IsEdgeLabelVisible    { get; set; }
    public virtual bool IsSourceLabelVisible  { get; set; }
    public virtual bool IsTargetLabelVisible  { get; set; }

    public virtual LabelAnchorKind SourceLabelAnchor  { get; set; }
    public virtual LabelAnchorKind TargetLabelAnchor  { get; set; }
    public virtual LabelAnchorKind EdgeLabelAnchor    { get; set; }

    public double EdgeLabelHeight { get; set; }
    public double EdgeLabelWidth { get; set; }
    public double SourceLabelHeight { get; set; }
    public double SourceLabelWidth { get; set; }
    public double TargetLabelHeight { get; set; }
    public double TargetLabelWidth { get; set; }

    /// <summary>
    /// The common label maps onto the source or target label depending on CurrentEdgeJoinKind; see
    /// GetLabelProperty.
    /// </summary>
    public double CommonLabelX
    {
      get
      {
        return GetLabelProperty(() => SourceLabelX, () => TargetLabelX);
      }
      set
      {
        SetLabelProperty(value, d => SourceLabelX = d, d => TargetLabelX = d);
      }
    }

    public double CommonLabelY
    {
      get
      {
        return GetLabelProperty(() => SourceLabelY, () => TargetLabelY);
      }
      set
      {
        SetLabelProperty(value, d => SourceLabelY = d, d => TargetLabelY = d);
      }
    }

    public double CommonLabelWidth
    {
      get
      {
        return GetLabelProperty(() => SourceLabelWidth, () => TargetLabelWidth);
      }
      set
      {
        SetLabelProperty(value, d => SourceLabelWidth = d, d => TargetLabelWidth = d);
      }
    }

    public double CommonLabelHeight
    {
      get
      {
        return GetLabelProperty(() => SourceLabelHeight, () => TargetLabelHeight);
      }
      set
      {
        SetLabelProperty(value, d => SourceLabelHeight = d, d => TargetLabelHeight = d);
      }
    }

    public LabelAnchorKind CommonLabelAnchor
    {
      get 
      { 
        return GetLabelProperty(() => SourceLabelAnchor, () => TargetLabelAnchor);
      }
      set { SetLabelProperty(value, a => SourceLabelAnchor = a, a => TargetLabelAnchor = a); }
    }

    public bool IsCommonLabelVisible
    {
      get { return GetLabelProperty(() => IsSourceLabelVisible, () => IsTargetLabelVisible); }
      set { SetLabelProperty(value, b => IsSourceLabelVisible = b, b => IsTargetLabelVisible = b); }
    }

    /// <summary>
    /// Returns the property of the proper edge segment, according to the current join kind.
    /// For a vertex the source-to-common property will be returned,
    /// for a target edge the target-to-common property is returned.
    /// </summary>
    private TPropertyType GetLabelProperty<TPropertyType>(Func<TPropertyType> sourceGetter, Func<TPropertyType> targetGetter)
    {
      // For any join kind other than StartVertex or EndVertex the default value is returned, e.g.
      // 0.0, false or the first anchor kind.
      var result = default(TPropertyType);

      if (CurrentEdgeJoinKind == EdgeJoinKind.StartVertex)
      {
        result = sourceGetter();
      }
      else if (CurrentEdgeJoinKind == EdgeJoinKind.EndVertex)
      {
        result = targetGetter();
      }

      return result;
    }

    /// <summary>
    /// Sets the property of the proper edge segment, according to the current join kind.
    /// For a vertex the source-to-common property will be set with the value,
    /// for a target edge the target-to-common property will be set with the value.
    /// </summary>
    private void SetLabelProperty<TPropertyType>(TPropertyType value, Action<TPropertyType> sourceSetter, Action<TPropertyType> targetSetter)
    {
      // For any other join kind the value is silently dropped and no property is changed.
      if (CurrentEdgeJoinKind == EdgeJoinKind.StartVertex)
      {
        sourceSetter(value);
      }
      else if (CurrentEdgeJoinKind == EdgeJoinKind.EndVertex)
      {
        targetSetter(value);
      }
    }

    public int EdgeLabelSegmentIndex
    {
      get 
      {
        return _edgeLabelSegmentIndex; 
      }
      set 
      {
        _edgeLabelSegmentIndex = value; 
      }
    }

    /// <summary>
    /// Rebuilds the part lists on every read; null when there are no end parts.
    /// </summary>
    public MultiEdgeUniquePartViewModel FirstEndPart
    {
      get
      {
        MultiEdgeUniquePartViewModel foundPart = null;

        UpdateParts();

        if (_endParts.Count > 0)
        {
          foundPart = _endParts[0];
        }

        return foundPart;
      }
    }

    /// <summary>
    /// Refilled by UpdateParts before every read; the references handed out by GetAllUniqueParts
    /// are replaced on the next rebuild.
    /// </summary>
    private IList<MultiEdgeSharedPartViewModel> _sharedParts;
    private IList<MultiEdgeUniquePartViewModel> _endParts;

    /// <summary>
    /// Returns an ordered list of shared and unique parts, where the shared parts come first.
    /// The function can also be used to get a list of shared parts only by reducing the returned list,
    /// for which you would simply look only at the first N-1 elements where you know (from the input) that there are N shared parts.
    /// </summary>
    /// <returns></returns>
    public IList<GraphEdgePartViewModel> GetMultiEdgeSharedAndUniqueParts()
    {
      List<GraphEdgePartViewModel> parts = new List<GraphEdgePartViewModel>();

      UpdateParts();

      parts.AddRange(_sharedParts);
      parts.AddRange(_endParts);

      return parts;
    }

    public IList<MultiEdgeUniquePartViewModel> GetAllUniqueParts()
    {
      UpdateParts();

      return _endParts;
    }

    /// <summary>
    /// Learns all shared and end parts of the edge in one go. This is done to collect all parts exactly once and in a deterministic order,
    /// which is important when a multi-edge gets re-established or altered.
    /// </summary>
    private void UpdateParts()
    {
      // New lists are created rather than cleared so that lists previously returned to callers are
      // not changed.
      _sharedParts = new List<MultiEdgeSharedPartViewModel>();
      _endParts = new List<MultiEdgeUniquePartViewModel>();

      if (TopmostSharedPart == null)
      {
        return;
      }

      _sharedParts.Add(TopmostSharedPart);

      // Shared parts are collected depth-first in pre-order, e.g. T with children A(B) and C gives
      // T, A, B, C.
      foreach (MultiEdgeSharedPartViewModel part in GetFollowingSharedParts(TopmostSharedPart))
      {
        _sharedParts.Add(part);
      }

      // End parts follow the order of the shared parts that own them.
      foreach (MultiEdgeSharedPartViewModel part in _sharedParts)
      {
        foreach (MultiEdgeUniquePartViewModel endPart in part.UniqueParts)
        {
          _endParts.Add(endPart);
        }
      }
    }

    /// <summary>
    /// Recursive; a cycle in FollowingSharedParts would never end.
    /// </summary>
    private IList<MultiEdgeSharedPartViewModel> GetFollowingSharedParts(MultiEdgeSharedPartViewModel sharedPart)
    {
      IList<MultiEdgeSharedPartViewModel> parts = new List<MultiEdgeSharedPartViewModel>();

      foreach (MultiEdgeSharedPartViewModel followingSharedPart in sharedPart.FollowingSharedParts)
      {
        parts.Add(followingSharedPart);

        foreach (MultiEdgeSharedPartViewModel subFollowingSharedPart in GetFollowingSharedParts(followingSharedPart))
        {
          parts.Add(subFollowingSharedPart);
        }
      }

      return parts;
    }

    public void ReRouteLink()
    {
      // Does nothing when there is no diagram or no routing strategy.
      if (ParentDiagram == null || ParentDiagram.RoutingStrategy == null)
      {
        return;
      }

      var edgeAsSingletonList = new List<GraphEdgeViewModel>() { this };
      ParentDiagram.RouteLinksAndInitAllLabels(edgeAsSingletonList);
    }

    /// <summary>
    /// If you detect an access right violation while editing an edge/multiedge, you can make it virtually invisible
    /// by setting its ClickTarget property here appropriately.
    /// </summary>
    /// <param name="canBeClickTarget"></param>
    public void SetClickTarget(bool canBeClickTarget)
    {
      // The edge itself is always updated; the parts are updated only when it is a multi-edge.
      IsClickTarget = canBeClickTarget;

      if (!IsMultiEdge)
      {
        return;
      }

      foreach (GraphEdgePartViewModel part in GetMultiEdgeSharedAndUniqueParts())
      {
        part.IsClickTarget = canBeClickTarget;
      }
    }
    #endregion Methods

    public override bool HasAccessRightsToBeListed()
    {
      return base.HasAccessRightsToBeListed();
    }

    public virtual bool HasSemanticElementWriteAccessKind
    {
      get
      {
        // Revision entity ids are never writable through this property, whatever the element
        // reports.
        if (SemanticElement == null || SemanticElement.EntityId == null || SemanticElement.EntityId is RevisionEntityId)
        {
          return false;
        }
        return SemanticElement.HasWriteAccessKind;
      }
    }
  }
}
