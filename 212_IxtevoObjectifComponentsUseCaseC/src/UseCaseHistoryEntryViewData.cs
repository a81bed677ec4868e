/*
 * Wraps one ElementHistoryEntryViewData from the core component in a ViewData item so it fits the
 * use case history collection.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseHistoryEntryViewData : ViewData
  {
    [DataMember()]
    public ElementHistoryEntryViewData ElementHistoryEntryView {
      get; set;
    }
  }
}
