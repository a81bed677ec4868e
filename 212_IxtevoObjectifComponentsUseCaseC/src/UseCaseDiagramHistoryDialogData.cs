/*
 * Named history list for a use case diagram: a ViewDataCollection of
 * UseCaseDiagramHistoryEntryData items, each wrapping one core history entry, and the diagram's
 * Name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseDiagramHistoryDialogData : ViewData
  {
    [DataMember()]
    public ViewDataCollection<UseCaseDiagramHistoryEntryData> HistoryEntries {
      get; set;
    }
    [DataMember()]
    public string Name { get; set; }
  }
}
