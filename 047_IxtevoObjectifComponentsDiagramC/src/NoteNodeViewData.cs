/*
 * Describes a note node placed on a diagram. It holds position, size and ZIndex, the note text, an
 * intermediary id string, a flag for showing the note content and relative compartment heights
 * packed into a string. Its layout fields match those of the base node dialog data, but the two
 * types share no base except ViewData, so each must be changed on its own.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
/// <summary>
/// Each ViewDataExtension names a diagram window data type and the member AdditionalNodes, the node
/// counterpart of the AdditionalEdges used by the link edge data. Both lists name the same ten
/// window types.
/// </summary>
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
[ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalNodes")]
[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData", "AdditionalNodes")]
[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalNodes")]
[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData", "AdditionalNodes")]
[ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData", "AdditionalNodes")]
[ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData", "AdditionalNodes")]
[ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData", "AdditionalNodes")]
[ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData", "AdditionalNodes")]
[ViewDataExtension("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessStateMachineDiagramWindowData", "AdditionalNodes")]
[ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData", "AdditionalNodes")]
public class NoteNodeViewData : ViewData
{
    [DataMemberAttribute]
    public long ZIndex{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string RelativeCompartmentHeightsAsString{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public double Width{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public double X{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public double Y{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public double Height{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string Note{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string IntermediaryId{get; set;
    }
    
    
    
    /// <summary>
    /// This flag is false after construction, and Note keeps its text whether or not the content is
    /// shown.
    /// </summary>
    [DataMemberAttribute]
    public bool IsNoteContentVisible{get; set;
    }
    
    
}
}
