/*
 * Dialog content for a use case story: the core ElementStateViewData, a name and a free-text note,
 * serialized under the component's contract namespace.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseStoryDialogData : ViewData
  {
    [DataMember()]
    public ElementStateViewData Element {
      get; set;
    }
    [DataMember()]
    public string Name { get; set; }
    [DataMember()]
    public string Note { get; set; }
  }
}
