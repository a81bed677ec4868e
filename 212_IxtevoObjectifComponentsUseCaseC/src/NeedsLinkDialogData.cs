/*
 * Dialog payload for a needs link. Its only member nests the NeedsRshipDialogData, which holds the
 * editable name, note and tab settings.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class NeedsLinkDialogData : ViewData
  {
    [DataMember()]
    public NeedsRshipDialogData SemanticElement {
      get; set;
    }
  }
}
