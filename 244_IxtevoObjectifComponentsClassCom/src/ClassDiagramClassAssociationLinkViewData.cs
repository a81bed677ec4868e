/*
 * Describes one association link drawn on a class diagram: which nodes it joins, its waypoints,
 * the position, anchor and visibility of its three labels, its join kind and stereotype, plus
 * nested views for the association's semantics and for each label. Every property is a data
 * member, so the whole object is serialized when sent.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  /// <summary>
  /// The Namespace value must be identical on sender and receiver; a changed string makes the
  /// serializer treat this as a different contract.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  public class ClassDiagramClassAssociationLinkViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public bool IsEdgeLabelVisible { get; set; }
    [DataMember]
    public bool IsSourceLabelVisible { get; set; }
    [DataMember]
    public bool IsTargetLabelVisible { get; set; }
    /// <summary>
    /// Waypoints arrive as one string rather than a list, so the format of that text is settled by
    /// whatever builds and reads it, not checked by this type.
    /// </summary>
    [DataMember]
    public string WaypointsAsString { get; set; }
    [DataMember]
    public double EdgeLabelX { get; set; }
    [DataMember]
    public double EdgeLabelY { get; set; }
    [DataMember]
    public double SourceLabelX { get; set; }
    [DataMember]
    public double SourceLabelY { get; set; }
    [DataMember]
    public double TargetLabelX { get; set; }
    [DataMember]
    public double TargetLabelY { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind SourceLabelAnchorAsString { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind TargetLabelAnchorAsString { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind EdgeLabelAnchorAsString { get; set; }
    /// <summary>
    /// The link names its end nodes both by entity id and, further down, by separate intermediary
    /// id strings; both pairs are carried and neither is derived from the other here.
    /// </summary>
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId SourceNodeId { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId TargetNodeId { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassAssociationLinkSingleSemanticViewData Association { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    public string SourceNodeIntermediaryId { get; set; }
    [DataMember]
    public string TargetNodeIntermediaryId { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkTargetLabelViewData LinkTargetLabelView { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkSourceLabelViewData LinkSourceLabelView { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
  }
}
