/*
 * Describes a full link edge between two diagram nodes. It holds the source and target node ids, a
 * string intermediary id for each end, waypoints packed into one string, and a label with
 * visibility, X and Y position and anchor kind. Compared with the simple link data, it adds the
 * endpoints and the label layout but has no stereotype fields. It is serialized as a data
 * contract, so renaming a property changes the exchanged format.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
/// <summary>
/// Each ViewDataExtension pairs a fully qualified diagram window data type name with the member
/// name AdditionalEdges. Ten window types are listed, and the compiler does not check these type
/// strings.
/// </summary>
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
[ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalEdges")]
[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData", "AdditionalEdges")]
[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalEdges")]
[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData", "AdditionalEdges")]
[ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData", "AdditionalEdges")]
[ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData", "AdditionalEdges")]
[ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData", "AdditionalEdges")]
[ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData", "AdditionalEdges")]
[ViewDataExtension("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessStateMachineDiagramWindowData", "AdditionalEdges")]
[ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData", "AdditionalEdges")]
public class ExplainsLinkViewData : ViewData
{
    [DataMemberAttribute]
    public bool IsEdgeLabelVisible{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string WaypointsAsString{get; set;
    }
    
    
    
    /// <summary>
    /// Label coordinates, anchor and visibility are separate properties, so a hidden label still
    /// carries its X, Y and anchor.
    /// </summary>
    [DataMemberAttribute]
    public double EdgeLabelX{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public double EdgeLabelY{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public LabelAnchorKind EdgeLabelAnchor{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public EntityId TargetNodeId{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public EntityId SourceNodeId{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string SourceNodeIntermediaryId{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string TargetNodeIntermediaryId{get; set;
    }
    
    
}
}
