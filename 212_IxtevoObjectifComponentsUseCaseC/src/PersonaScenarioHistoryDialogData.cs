/*
 * Named history list for a persona scenario: a ViewDataCollection of
 * PersonaScenarioHistoryEntryData items, each wrapping one core history entry, together with the
 * Name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenarioHistoryDialogData : ViewData
  {
    [DataMember()]
    public ViewDataCollection<PersonaScenarioHistoryEntryData> HistoryEntries {
      get; set;
    }
    [DataMember()]
    public string Name { get; set; }
  }
}
