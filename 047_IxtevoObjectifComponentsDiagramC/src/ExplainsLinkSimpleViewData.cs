/*
 * Describes a link edge in reduced form: its waypoints packed into one string, the kind of edge
 * join, and a stereotype given both by name and by EntityId.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class ExplainsLinkSimpleViewData : ViewData
{
    [DataMemberAttribute]
    public string WaypointsAsString{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public EdgeJoinKind CurrentEdgeJoinKind{get; set;
    }
    
    
    
    /// <summary>
    /// The stereotype name and id are set independently, and nothing here keeps them in step.
    /// </summary>
    [DataMemberAttribute]
    public string StereoTypeName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public EntityId StereoTypeId{get; set;
    }
    
    
}
}
