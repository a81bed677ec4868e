/*
 * Requests that a diagram, identified by its ViewDataId, be rendered. It gives a scale factor, a
 * long width and height, the bitmap encoder, an IETF language tag such as en-US, and which of
 * factor or resolution takes priority.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class QueryRenderDiagramInformationData : ViewData
{
    [DataMemberAttribute]
    public ViewDataId DiagramViewDataId{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public double Factor{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public long Width{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public long Height{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public BitmapEncoderKind BitmapEncoder{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public ScalingPriorityKind ScalingPriority{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string IetfLanguageTag{get; set;
    }
    
    
}

/// <summary>
/// Factor has the implicit value 0 and Resolution has 1, so a request that never sets
/// ScalingPriority favours Factor.
/// </summary>
public enum ScalingPriorityKind
{
    Factor, 
    Resolution, 
}
}
