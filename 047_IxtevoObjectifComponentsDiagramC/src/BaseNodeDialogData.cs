/*
 * Holds a node's X and Y position, its Width and Height and a ZIndex value for a dialog. It is
 * serialized as a data contract, so each property name is part of the exchanged format.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class BaseNodeDialogData : ViewData
{
    [DataMemberAttribute]
    public long ZIndex{get; set;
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
    
    
}
}
