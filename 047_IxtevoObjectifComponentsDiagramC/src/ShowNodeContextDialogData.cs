/*
 * Holds the rows of a node context dialog as child entries, along with the name of the element in
 * focus and the IsOwnerColumnVisible flag, which pairs with the owner fields that each entry
 * carries.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class ShowNodeContextDialogData : ViewData
{
    [DataMemberAttribute]
    [ViewDataChildViewCollection]
    public ViewDataCollection<ShowNodeContextEntryViewData> Entries{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string ElementName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public bool IsOwnerColumnVisible{get; set;
    }
    
    
}
}
