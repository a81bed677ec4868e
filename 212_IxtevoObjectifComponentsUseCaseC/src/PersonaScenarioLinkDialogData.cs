/*
 * Dialog payload for a persona scenario link. Its only member is the nested
 * PersonaScenarioRshpDialogData, which holds the editable fields.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenarioLinkDialogData : ViewData
  {
    [DataMember()]
    public PersonaScenarioRshpDialogData SemanticElement {
      get; set;
    }
  }
}
