/*
 * Dialog payload for a PersonaScenSpecializeUseCase link. Its only member is the nested
 * PersonaScenSpecializeUseCaseRshpDialogData, which holds the editable fields.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenSpecializeUseCaseLinkDialogData : ViewData
  {
    [DataMember()]
    public PersonaScenSpecializeUseCaseRshpDialogData SemanticElement {
      get; set;
    }
  }
}
