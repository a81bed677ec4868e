/*
 * Converts between the label settings held on diagram edge view models and a LabelInfo value, so
 * callers can read or write any of five label kinds through one shape. GetLabelInfo and
 * SetLabelInfo pick a group of view-model properties from the label type and the runtime type of
 * the edge part, then call the matching per-kind method. The per-kind Get methods build an
 * instance through the private constructor, and the Set methods copy visibility, anchor and
 * position back. Height and Width only travel outward: they are filled when reading and never
 * written back.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System;

namespace Ixtevo.RiaFramework.RiaDiagram
{
  public class LabelInfo
  {
    #region LabelProperties
    /// <summary>
    /// Is the label visible?
    /// </summary>
    public bool IsLabelVisible { get; set; }

    /// <summary>
    /// Where is the Label anchored onto?
    /// </summary>
    public LabelAnchorKind LabelAnchor { get; set; }

    /// <summary>
    /// The label position according to the anchor point.
    /// </summary>
    public Position LabelPosition { get; set; }

    /// <summary>
    /// The height of the label.
    /// </summary>
    public double Height { get; private set; }

    /// <summary>
    /// The width of the label.
    /// </summary>
    public double Width { get; private set; }
    #endregion

    /// <summary>
    /// Creates a new instance of the LabelInfo class.
    /// </summary>
    public LabelInfo(bool isVisible, LabelAnchorKind anchor, Position position)
    {
      // Height and Width are not assigned here, so an instance made with this public constructor
      // reports a size of 0 by 0.
      IsLabelVisible = isVisible;
      LabelAnchor = anchor;
      LabelPosition = position;
    }

    /// <summary>
    /// Chains to the public constructor for visibility, anchor and position, then adds the size;
    /// only the Get methods below can produce an instance with a non-zero size.
    /// </summary>
    private LabelInfo(double height, double width, bool isVisible, LabelAnchorKind anchor, Position position) : this(isVisible, anchor, position)
    {
      Height = height;
      Width = width;
    }

    #region LabelInformation
    /// <summary>
    /// Routes the request by label type, checks that the part's runtime type supports that kind,
    /// and reads the values from the part's Edge or, for unique labels, from the part itself; any
    /// unsupported pairing falls through to the exception at the end.
    /// </summary>
    public static LabelInfo GetLabelInfo(GraphEdgePartViewModel edgePart, LabelType labelType)
    {
      switch (labelType)
      {
        case LabelType.Edge:
          // Edge and common labels are also allowed for a part flagged as the topmost shared part;
          // when edgePart is null the is-test fails and reading IsTopmostSharedPart throws a
          // NullReferenceException instead of the ArgumentException below.
          if ((edgePart is GraphEdgeViewModel) || edgePart.IsTopmostSharedPart)
          {
            return GetEdgeLabelInfo(edgePart.Edge);
          }
          break;
        case LabelType.Source:
          // Source and target labels are accepted only for a GraphEdgeViewModel part.
          if (edgePart is GraphEdgeViewModel)
          {
            return GetSourceLabelInfo(edgePart.Edge);
          }
          break;
        case LabelType.Target:
          if (edgePart is GraphEdgeViewModel)
          {
            return GetTargetLabelInfo(edgePart.Edge);
          }
          break;
        case LabelType.Common:
          if ((edgePart is GraphEdgeViewModel) || edgePart.IsTopmostSharedPart)
          {
            return GetCommonLabelInfo(edgePart.Edge);
          }
          break;
        case LabelType.Unique:
          // After this is-test succeeds, the as-cast on the next line cannot yield null.
          if (edgePart is MultiEdgeUniquePartViewModel)
          {
            return GetUniqueLabelInfo(edgePart as MultiEdgeUniquePartViewModel);
          }
          break;
      }
      // Every break above lands here, so a mismatched part always throws rather than returning
      // null.
      throw new ArgumentException("Invalid EdgePart-LabelType combination");
    }

    /// <summary>
    /// Uses the same type checks as GetLabelInfo to decide which property group receives the values
    /// from info.
    /// </summary>
    public static void SetLabelInfo(GraphEdgePartViewModel edgePart, LabelType labelType, LabelInfo info)
    {
      switch (labelType)
      {
        case LabelType.Edge:
          if ((edgePart is GraphEdgeViewModel) || edgePart.IsTopmostSharedPart)
          {
            SetEdgeLabelInfo(edgePart.Edge, info);
            return;
          }
          break;
        case LabelType.Source:
          if (edgePart is GraphEdgeViewModel)
          {
            SetSourceLabelInfo(edgePart.Edge, info);
            return;
          }
          break;
        case LabelType.Target:
          if (edgePart is GraphEdgeViewModel)
          {
            SetTargetLabelInfo(edgePart.Edge, info);
            return;
          }
          break;
        case LabelType.Common:
          if ((edgePart is GraphEdgeViewModel) || edgePart.IsTopmostSharedPart)
          {
            SetCommonLabelInfo(edgePart.Edge, info);
            return;
          }
          break;
        case LabelType.Unique:
          if (edgePart is MultiEdgeUniquePartViewModel)
          {
            SetUniqueLabelInfo(edgePart as MultiEdgeUniquePartViewModel, info);
            return;
          }
          break;
        default:
          // Only a label type with no case reaches this throw; a listed type whose part check
          // fails breaks out of the switch, and the method returns without changing anything.
          throw new ArgumentException("Invalid EdgePart-LabelType combination");
      }
    }
    #endregion

    #region GetEdgeLabelInfos
    #region DefaultPlacementEdgeLabel
    public static LabelInfo GetEdgeLabelInfo(GraphEdgeViewModel edge)
    {
      // Copies the edge's stored values one to one; for example, EdgeLabelX 10 and EdgeLabelY 20
      // become a Position with X 10 and Y 20.
      return new LabelInfo(
        height: edge.EdgeLabelHeight,
        width: edge.EdgeLabelWidth,
        isVisible: edge.IsEdgeLabelVisible,
        anchor: edge.EdgeLabelAnchor,
        position: new Position(
          x: edge.EdgeLabelX,
          y: edge.EdgeLabelY
        )
      );
    }

    public static LabelInfo GetSourceLabelInfo(GraphEdgeViewModel edge)
    {
      return new LabelInfo(
          height: edge.SourceLabelHeight,
          width: edge.SourceLabelWidth,
          isVisible: edge.IsSourceLabelVisible,
          anchor: edge.SourceLabelAnchor,
          position: new Position(
            x: edge.SourceLabelX,
            y: edge.SourceLabelY
          )
        );
    }

    public static LabelInfo GetTargetLabelInfo(GraphEdgeViewModel edge)
    {
      return new LabelInfo(
        height: edge.TargetLabelHeight,
        width: edge.TargetLabelWidth,
        isVisible: edge.IsTargetLabelVisible,
        anchor: edge.TargetLabelAnchor,
        position: new Position(
          x: edge.TargetLabelX,
          y: edge.TargetLabelY
        )
      );
    }
    #endregion

    #region CustomPlacementMultiEdgeLabels
    /// <summary>
    /// Common label values are read from the edge itself, while unique label values come from the
    /// separate unique part view model below.
    /// </summary>
    public static LabelInfo GetCommonLabelInfo(GraphEdgeViewModel edge)
    {
      return new LabelInfo(
        height: edge.CommonLabelHeight,
        width: edge.CommonLabelWidth,
        isVisible: edge.IsCommonLabelVisible,
        anchor: edge.CommonLabelAnchor,
        position: new Position(
          x: edge.CommonLabelX,
          y: edge.CommonLabelY
        )
      );
    }

    public static LabelInfo GetUniqueLabelInfo(MultiEdgeUniquePartViewModel uniquePart)
    {
      return new LabelInfo(
        height: uniquePart.UniqueLabelHeight,
        width: uniquePart.UniqueLabelWidth,
        isVisible: uniquePart.IsUniqueLabelVisible,
        anchor: uniquePart.UniqueLabelAnchor,
        position: new Position(
          x: uniquePart.UniqueLabelX,
          y: uniquePart.UniqueLabelY
        )
      );
    }
    #endregion
    #endregion

    #region SetEdgeLabelInfos
    #region DefaultPlacementEdgeLabels
    public static void SetEdgeLabelInfo(GraphEdgeViewModel edge, LabelInfo info)
    {
      // Only visibility, anchor, X and Y are written; the Height and Width carried by info are
      // ignored, and a null info throws on this first access.
      edge.IsEdgeLabelVisible = info.IsLabelVisible;
      edge.EdgeLabelAnchor = info.LabelAnchor;
      // X and Y are assigned one after the other, so the two coordinates are stored separately on
      // the edge.
      edge.EdgeLabelX = info.LabelPosition.X;
      edge.EdgeLabelY = info.LabelPosition.Y;
    }

    public static void SetSourceLabelInfo(GraphEdgeViewModel edge, LabelInfo info)
    {
      edge.IsSourceLabelVisible = info.IsLabelVisible;
      edge.SourceLabelAnchor = info.LabelAnchor;
      edge.SourceLabelX = info.LabelPosition.X;
      edge.SourceLabelY = info.LabelPosition.Y;
    }

    public static void SetTargetLabelInfo(GraphEdgeViewModel edge, LabelInfo info)
    {
      edge.IsTargetLabelVisible = info.IsLabelVisible;
      edge.TargetLabelAnchor = info.LabelAnchor;
      edge.TargetLabelX = info.LabelPosition.X;
      edge.TargetLabelY = info.LabelPosition.Y;
    }
    #endregion

    #region CustomPlacementMultiEdgeLabels
    public static void SetCommonLabelInfo(GraphEdgeViewModel edge, LabelInfo info)
    {
      edge.IsCommonLabelVisible = info.IsLabelVisible;
      edge.CommonLabelAnchor = info.LabelAnchor;
      edge.CommonLabelX = info.LabelPosition.X;
      edge.CommonLabelY = info.LabelPosition.Y;
    }

    public static void SetUniqueLabelInfo(MultiEdgeUniquePartViewModel uniquePart, LabelInfo info)
    {
      // Writes to the unique part rather than to an edge, mirroring GetUniqueLabelInfo.
      uniquePart.IsUniqueLabelVisible = info.IsLabelVisible;
      uniquePart.UniqueLabelAnchor = info.LabelAnchor;
      uniquePart.UniqueLabelX = info.LabelPosition.X;
      uniquePart.UniqueLabelY = info.LabelPosition.Y;
    }
    #endregion
    #endregion
  }
}
