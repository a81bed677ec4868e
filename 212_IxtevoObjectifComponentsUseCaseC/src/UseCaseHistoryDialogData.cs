/*
 * Named history list for a use case: a ViewDataCollection of UseCaseHistoryEntryViewData items,
 * each wrapping one core history entry, and the use case's Name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseHistoryDialogData : ViewData
  {
    [DataMember()]
    public ViewDataCollection<UseCaseHistoryEntryViewData> HistoryEntries {
      get; set;
    }
    [DataMember()]
    public string Name { get; set; }
  }
}
