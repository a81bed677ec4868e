/*
 * Dialog payload for a represents link. Its one member is the nested RepresentsRshipDialogData,
 * which holds the editable fields.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class RepresentsLinkDialogData : ViewData
  {
    [DataMember()]
    public RepresentsRshipDialogData SemanticElement {
      get; set;
    }
  }
}
