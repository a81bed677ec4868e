/*
 * Dialog payload for a context actor link: it nests the ContextActorRelationshipDialogData that
 * holds the editable fields, and it adds a Name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class ContextActorLinkDialogData : ViewData
  {
    [DataMember()]
    public ContextActorRelationshipDialogData SemanticElement {
      get; set;
    }
    [DataMember()]
    public string Name { get; set; }
  }
}
