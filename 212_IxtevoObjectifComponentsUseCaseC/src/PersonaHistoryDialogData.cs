/*
 * Named history list for a persona: a ViewDataCollection of PersonaHistoryEntryData items, each
 * wrapping one core history entry, plus the Name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaHistoryDialogData : ViewData
  {
    [DataMember()]
    public ViewDataCollection<PersonaHistoryEntryData> HistoryEntries {
      get; set;
    }
    [DataMember()]
    public string Name { get; set; }
  }
}
