using System;
using System.Linq;
using System.Collections.Generic;


using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaDiagram
{
  public abstract class GraphEdgePartViewModel : ValidatingViewModel, IGraphEdgeElementViewModel
  {
    #region Constructors
    protected GraphEdgePartViewModel()
    {
      PropertyChanged += (sender, e) =>
      {
        // WaypointsAsArray is derived from WaypointsAsString, so a change to the string also
        // refreshes the array binding.
        if (e.PropertyName == "WaypointsAsString")
        {
          FirePropertyChanged("WaypointsAsArray");
        }
      };
    }
    #endregion Constructors

    #region Properties
    private bool _isClickTarget = true;
    private bool _isVisible = true;

    public bool IsTemporary
    {
      get { return _isTemporary; }
      set { _isTemporary = value; FirePropertyChanged("IsTemporary"); }
    }
    private bool _isTemporary;

    /// <summary>
    /// Temporarily used property in static layout in the interactive intermediate edge building. Should be reset after use!
    /// </summary>
    public bool IsTempEdgePredecessor
    {
      get { return _isTempEdgePredecessor; }
      set { _isTempEdgePredecessor = value; FirePropertyChanged("IsTempEdgePredecessor"); }
    }
    private bool _isTempEdgePredecessor;

    /// <summary>
    /// Temporarily used property in static layout in the interactive intermediate edge building. Should be reset after use!
    /// </summary>
    public bool IsTempTopmostSharedPart
    {
      get { return _isTempTopmostSharedPart; }
      set { _isTempTopmostSharedPart = value; FirePropertyChanged("IsTempTopmostSharedPart"); }
    }
    private bool _isTempTopmostSharedPart;

    /// <summary>
    /// Temporarily used property in static layout in the interactive intermediate edge building of a multi-edge. Should be reset after use!
    /// </summary>
    public Position[] TempWaypointsAsArray
    {
      get { return _tempWaypointsAsArray; }
      set { _tempWaypointsAsArray = value; FirePropertyChanged("TempWaypointsAsArray"); }
    }
    private Position[] _tempWaypointsAsArray;

    public bool IsCurrentlyBeingRouted { get; set; }

    /// <summary>
    /// Converts the waypoints string into an array of positions and back.
    /// The setter ignores null or empty arrays and expects integer coordinates.
    /// </summary>
    public Position[] WaypointsAsArray
    {
      // Format is space-separated "x,y" pairs in invariant culture, e.g. " 10,20 30,40" gives
      // (10,20) and (30,40).
      get
      {
        if (WaypointsAsString == null)
        {
          return new Position[0];
        }

        // RemoveEmptyEntries drops the leading space written by the setter and any doubled spaces.
        var splitWaypoints = WaypointsAsString.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
        int nWaypoints = splitWaypoints.Length;
        var positions = new Position[nWaypoints];

        for (int i = 0; i < nWaypoints; i++)
        {
          // A pair without a comma throws IndexOutOfRangeException; text that is not a number
          // throws FormatException.
          var coords = splitWaypoints[i].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
          positions[i] = new Position(Convert.ToDouble(coords[0], System.Globalization.CultureInfo.InvariantCulture),
                                      Convert.ToDouble(coords[1], System.Globalization.CultureInfo.InvariantCulture));
        }

        return positions;
      }
      set
      {
        // A null or empty array leaves the existing string unchanged, so waypoints cannot be
        // cleared through this setter.
        if (value != null && value.Length != 0)
        {
          string strPath = "";
          foreach (Position position in value)
          {
            AssertIsInteger(position.X);
            AssertIsInteger(position.Y);
            // Each pair is prefixed with a space, so the result starts with one, e.g.
            // (10,20),(30,40) gives " 10,20 30,40".
            strPath = String.Format("{0} {1},{2}", strPath,
                                                   position.X.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                   position.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
          }

          WaypointsAsString = strPath;

          FirePropertyChanged("WaypointsAsArray");
          FirePropertyChanged("WaypointsAsString");
        }
      }
    }
    
    public abstract string WaypointsAsString { get; set; }

    public DiagramViewModel ParentDiagram
    {
      get
      {
        // Parts other than the edge reach the diagram through their edge; this throws if a part
        // has no edge.
        return (this is GraphEdgeViewModel ? this : Edge).ParentViewModel as DiagramViewModel;
      }
    }

    /// <summary>
    /// If exists, this is the shared part coming before this part in the related multi-edge chain.
    /// Null if part is topmost one.
    /// </summary>
    public MultiEdgeSharedPartViewModel PreviousSharedPart
    {
      get
      {
        // A part's parent view model is its preceding shared part; for the topmost part it is the
        // edge.
        return ParentViewModel as MultiEdgeSharedPartViewModel;
      }
    }

    /// <summary>
    /// Returns true if this is the shared part being the very first one of a multi-edge.
    /// </summary>
    public bool IsTopmostSharedPart
    {
      get
      {
        return this is MultiEdgeSharedPartViewModel && PreviousSharedPart == null;
      }
    }

    /// <summary>
    /// Returns true if this is a shared part which is NOT the topmost one, i.e. there is at least one shared part preceding this one.
    /// </summary>
    public bool IsInnerSharedPart
    {
      get
      {
        return this is MultiEdgeSharedPartViewModel && PreviousSharedPart != null;
      }
    }
   
    public bool IsRecursiveLink
    {
      get
      {
        return this is GraphEdgeViewModel && ((GraphEdgeViewModel)this).IsRecursiveLink;
      }
    }

    /// <summary>
    /// Returns the first shared part of the chain this part belongs to, or null if there is none.
    /// </summary>
    public virtual MultiEdgeSharedPartViewModel TopmostSharedPart
    {
      get
      {
        GraphEdgePartViewModel part = null;
        // Walks up the parents; the last element reached is the topmost part, or this element
        // itself when it has no preceding shared part.
        for (var current = this; current != null; current = current.PreviousSharedPart)
        {
          part = current;
        }
        // Null when the top of the chain is not a shared part, e.g. for a unique part whose parent
        // is the edge.
        return part as MultiEdgeSharedPartViewModel;
      }
      set
      {
        // intentionally left blank!
      }
    }

    /// <summary>
    /// Returns the edge to which this part belongs.
    /// </summary>
    public GraphEdgeViewModel Edge
    {
      get
      {
        if (this is GraphEdgeViewModel)
        {
          return this as GraphEdgeViewModel;
        }

        var topmostSharedPart = TopmostSharedPart;
        // The topmost part of the chain (a shared part, or else this part) is owned directly by the edge.
        return (topmostSharedPart ?? this).ParentViewModel as GraphEdgeViewModel;
      }
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Gets all predecessors of this part. Useful for multi-edges, where this topmost predecessor has its edge join at a source.
    /// </summary>
    public IList<MultiEdgeSharedPartViewModel> GetPredecessors()
    {
      IList<MultiEdgeSharedPartViewModel> predecessors = new List<MultiEdgeSharedPartViewModel>();

      GraphEdgePartViewModel part = this;

      // The list runs from the nearest predecessor to the topmost one and excludes this part.
      while (part != null)
      {
        part = part.PreviousSharedPart;
        if (part != null)
        {
          predecessors.Add(part as MultiEdgeSharedPartViewModel);
        }
      }

      return predecessors;
    }

    /// <summary>
    /// Given a multiedge part structure with only ONE common shared part and just TWO end parts (one of them being the parameter part),
    /// this function returns true finding the second end part (the 'sibling') - and false in any other case, e.g. if the part is the common shared part or the parts structure is any different than described above.
    /// </summary>
    /// <param name="sibling">Here, the second part is returned if the call shall return true.</param>
    /// <returns></returns>
    public bool TryGetOnlySibling(out GraphEdgePartViewModel sibling)
    {
      sibling = null;

      if (this is GraphEdgeViewModel || IsTopmostSharedPart || PreviousSharedPart == null)
      {
        return false;
      }

      // Not null here, since the edge case, the topmost case and a part owned by the edge have already returned.
      var sharedPart = PreviousSharedPart;
      var parts = sharedPart.FollowingSharedParts.Cast<GraphEdgePartViewModel>().Concat(sharedPart.UniqueParts.Cast<GraphEdgePartViewModel>());
      if (parts.Count() != 2)
      {
        return false;
      }

      // The sibling is found by entity id ignoring version, so both parts need entity ids.
      sibling = parts.First(part => !part.EntityId.EqualsIgnoreVersion(EntityId));
      return true;
    }

    public virtual double ArrowMargin { get { return 20; } }
    public virtual double MaxLabelDistance { get { return 50; } }

    protected virtual List<GraphNodeViewModel> GetAllNodes()
    {
      // Throws when ParentDiagram is null.
      return ParentDiagram.Nodes.ToList();
    }

    /// <summary>
    /// Updates the current label info of this part for the specified label type.
    /// The label data is copied from the given part of this edge and its appropriate label type,
    /// which defines the appropriate edge part segment used for the label origin.
    /// </summary>
    /// <param name="labelTypeToUpdate"></param>
    /// <param name="sourcePart"></param>
    /// <param name="sourceLabelType"></param>
    public void UpdateLabelInfo(LabelType labelTypeToUpdate, GraphEdgePartViewModel sourcePart, LabelType sourceLabelType)
    {
      SetLabelInfo(labelTypeToUpdate, sourcePart.GetLabelInfo(sourceLabelType));
    }

    private void SetLabelInfo(LabelType type, LabelInfo info)
    {
      // Only edges hold edge, source, target and common labels; unique parts hold only the unique
      // label, and any other combination is ignored.
      if (this is GraphEdgeViewModel)
      {
        GraphEdgeViewModel thisEdge = (GraphEdgeViewModel)this;
        switch (type)
        {
        case LabelType.Edge:
          {
            LabelInfo.SetEdgeLabelInfo(thisEdge, info);
            break;
          }

        case LabelType.Source:
          {
            LabelInfo.SetSourceLabelInfo(thisEdge, info);
            break;
          }

        case LabelType.Target:
          {
            LabelInfo.SetTargetLabelInfo(thisEdge, info);
            break;
          }

        case LabelType.Common:
          {
            LabelInfo.SetCommonLabelInfo(thisEdge, info);
            break;
          }
        }
      }
      else if (this is MultiEdgeUniquePartViewModel && type == LabelType.Unique)
      {
        LabelInfo.SetUniqueLabelInfo(this as MultiEdgeUniquePartViewModel, info);
      }
    }

    private LabelInfo GetLabelInfo(LabelType type)
    {
      LabelInfo info;

      if (this is GraphEdgeViewModel)
      {
        GraphEdgeViewModel thisEdge = (GraphEdgeViewModel)this;
        switch (type)
        {
        case LabelType.Edge:
          {
            info = LabelInfo.GetEdgeLabelInfo(thisEdge);
            break;
          }

        case LabelType.Source:
          {
            info = LabelInfo.GetSourceLabelInfo(thisEdge);
            break;
          }

        case LabelType.Target:
          {
            info = LabelInfo.GetTargetLabelInfo(thisEdge);
            break;
          }

        case LabelType.Common:
          {
            info = LabelInfo.GetCommonLabelInfo(thisEdge);
            break;
          }

        default:
          {
            // Fallback for any label type an edge does not hold: invisible, default anchor,
            // default position.
            info = new LabelInfo(false, default(LabelAnchorKind), new Position());
            break;
          }
        }
      }
      else if (this is MultiEdgeUniquePartViewModel && type == LabelType.Unique)
      {
        info = LabelInfo.GetUniqueLabelInfo(this as MultiEdgeUniquePartViewModel);
      }
      else
      {
        info = new LabelInfo(false, default(LabelAnchorKind), new Position());
      }

      return info;
    }
    #endregion Methods

    #region Properties (model)
    public bool IsClickTarget
    {
      get { return _isClickTarget; }
      set
      {
        // Notifies only on an actual change, so repeated calls from SetClickTarget cause no extra
        // updates.
        if (_isClickTarget != value)
        {
          _isClickTarget = value;
          FirePropertyChanged("IsClickTarget");
        }
      }
    }

    public bool IsVisible
    {
      get { return _isVisible; }
      set
      {
        if (_isVisible == value)
          return;
        _isVisible = value;
        FirePropertyChanged("IsVisible");
      }
    }

    #endregion Properties (model)

    protected override void AfterCopyFromViewData(ViewData viewData)
    {
      // IsLinkReadOnly depends on entity access rights, so its binding is refreshed after the data
      // is copied in.
      FirePropertyChanged("IsLinkReadOnly");
    }

    public bool IsLinkReadOnly
    {
      get
      {
        // if own entity is not writeable
        if (EntityId != null && !EntityId.HasWriteAccessKind())
        {
          return true;
        }

        // if parent diagram set and not writeable 
        DiagramViewModel parent = this.ParentDiagram;
        // The link is also read-only when the diagram it belongs to cannot be written.
        if (parent != null && parent.EntityId != null && !parent.EntityId.HasWriteAccessKind())
        {
          return true;
        }

        return false;
      }
    }
  }
}
