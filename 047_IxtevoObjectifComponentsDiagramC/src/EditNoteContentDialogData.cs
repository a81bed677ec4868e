/*
 * Carries the text of a note for an editing dialog; the single Note string is null until it is
 * set.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas
{
[DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/DiagramComponent/DiagramViewDatas")]
public class EditNoteContentDialogData : ViewData
{
    [DataMemberAttribute]
    public string Note{get; set;
    }
    
    
}
}
