/*
 * Carries a named list of ActorHistoryEntryData items as a serializable view-data payload, and
 * only its two [DataMember] properties are serialized.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class ActorHistoryDialogData : ViewData
  {
    [DataMember()]
    public ViewDataCollection<ActorHistoryEntryData> HistoryEntries {
      get; set;
    }
    [DataMember()]
    public string Name { get; set; }
  }
}
