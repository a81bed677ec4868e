/*
 * Holds only the full name of a view data type, as a string, serialized under the shared diagram
 * contract namespace.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class NodeContextElementInformationViewData : ViewData
{
    [DataMemberAttribute]
    public string ViewDataFullName{get; set;
    }
    
    
}
}
