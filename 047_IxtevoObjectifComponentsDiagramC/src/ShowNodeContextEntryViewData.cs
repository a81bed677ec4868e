/*
 * Describes one row of a node context dialog. It holds a relationship with its id, name,
 * stereotype and view data type name, and the element at its other end with the same details plus
 * its owner. It also holds a direction name and the id of the context element that the row belongs
 * to.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class ShowNodeContextEntryViewData : ViewData
{
    [DataMemberAttribute]
    public string DirectionName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string RelationshipStereotypeName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public EntityId RelationshipId{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string OtherElementStereotypeName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string OtherElementName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public EntityId OtherElementId{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string OtherElementViewDataFullName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string RelationshipName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string RelationshipViewDataFullName{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public EntityId ContextElementId{get; set;
    }
    
    
    
    /// <summary>
    /// Owner id and name are set independently and match the owner column that the dialog data can
    /// show or hide.
    /// </summary>
    [DataMemberAttribute]
    public EntityId OtherElementOwnerId{get; set;
    }
    
    
    
    [DataMemberAttribute]
    public string OtherElementOwnerName{get; set;
    }
    
    
}
}
