/*
 * Diagram state for one represents link: the nested RepresentsLinkRepresentsRshipViewData, an edge
 * label view, and the layout members. Like NeedsLinkViewData, it has only an edge label, so it has
 * no source or target label positions or anchors and no edge join kind.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class RepresentsLinkViewData : ViewData
  {
    [DataMember()]
    public RepresentsLinkRepresentsRshipViewData RepresentsRship {
      get; set;
    }

    [DataMember()]
    public LinkEdgeLabelViewData LinkEdgeLabelView {
      get; set;
    }
    /// <summary>
    /// This StereoTypeId is separate from the one inside RepresentsRship. The two are serialized
    /// independently, and nothing here keeps them in sync.
    /// </summary>
    [DataMember()]
    public EntityId StereoTypeId { get; set; }
    [DataMember()]
    public bool IsEdgeLabelVisible { get; set; }
    [DataMember()]
    public string WaypointsAsString { get; set; }
    [DataMember()]
    public double EdgeLabelX { get; set; }
    [DataMember()]
    public double EdgeLabelY { get; set; }
    [DataMember()]
    public LabelAnchorKind EdgeLabelAnchor { get; set; }
    [DataMember()]
    public EntityId SourceNodeId { get; set; }
    [DataMember()]
    public string StereoTypeName { get; set; }
    [DataMember()]
    public EntityId TargetNodeId { get; set; }
    [DataMember()]
    public string SourceNodeIntermediaryId { get; set; }
    [DataMember()]
    public string TargetNodeIntermediaryId { get; set; }
  }
}
