/*
 * Dialog payload for a use case generalization link. Its only member is the nested
 * UseCaseGeneralizationDialogData, which holds the fields the dialog edits.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseGeneralizationLinkDialogData : ViewData
  {
    [DataMember()]
    public UseCaseGeneralizationDialogData SemanticElement {
      get; set;
    }
  }
}
