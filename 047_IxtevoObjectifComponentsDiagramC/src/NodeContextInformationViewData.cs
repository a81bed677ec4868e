/*
 * Holds the EntityId of the semantic element that this node context information refers to, as its
 * only serialized member.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class NodeContextInformationViewData : ViewData
{
    [DataMemberAttribute]
    public EntityId SemanticElementId{get; set;
    }
    
    
}
}
