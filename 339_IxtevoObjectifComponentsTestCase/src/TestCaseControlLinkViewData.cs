/*
 * Carries one control-flow link of the diagram in a single serialized object. TestCaseControlFlow
 * holds the semantic side, with its name, stereotype and predecessor and successor test case ids.
 * The remaining members hold the drawing: join kind, waypoints, the two end nodes and the position
 * of three labels. Every member is a plain DataMember auto-property, so the class holds no logic
 * and keeps no rule between its fields.
 */
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseControlLinkViewData : ViewData
{
    [DataMember]
    public TestCaseControlLinkSemanticViewData TestCaseControlFlow { get; set; }

    [DataMember]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }

    /// <summary>
    /// The stereotype also appears on TestCaseControlFlow. Nothing here keeps the two copies equal,
    /// so whoever fills the object sets each one.
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

    /// <summary>
    /// The edge, source and target labels each get the same trio of anchor kind plus X and Y. The
    /// doubles are stored as given, with no range check.
    /// </summary>
    [DataMember]
    public LabelAnchorKind EdgeLabelAnchor { get; set; }

    [DataMember]
    public double EdgeLabelX { get; set; }

    [DataMember]
    public double EdgeLabelY { get; set; }

    [DataMember]
    public bool IsEdgeLabelVisible { get; set; }

    [DataMember]
    public bool IsSourceLabelVisible { get; set; }

    [DataMember]
    public bool IsTargetLabelVisible { get; set; }

    [DataMember]
    public LabelAnchorKind SourceLabelAnchor { get; set; }

    [DataMember]
    public double SourceLabelX { get; set; }

    [DataMember]
    public double SourceLabelY { get; set; }

    /// <summary>
    /// Each end is named twice: by EntityId here and by a string intermediary id further down.
    /// These are separate members, and either can be left unset.
    /// </summary>
    [DataMember]
    public EntityId SourceNodeId { get; set; }

    [DataMember]
    public LabelAnchorKind TargetLabelAnchor { get; set; }

    [DataMember]
    public double TargetLabelX { get; set; }

    [DataMember]
    public double TargetLabelY { get; set; }

    [DataMember]
    public EntityId TargetNodeId { get; set; }

    [DataMember]
    public string WaypointsAsString { get; set; }

    [DataMember]
    public string SourceNodeIntermediaryId { get; set; }

    [DataMember]
    public string TargetNodeIntermediaryId { get; set; }
}
