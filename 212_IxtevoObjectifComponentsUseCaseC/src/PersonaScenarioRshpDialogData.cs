/*
 * Editable fields of a PersonaScenarioRshp for its dialog: the core ElementViewData, a
 * TabPositionSettings string, a name and a note.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenarioRshpDialogData : ViewData
  {
    [DataMember()]
    public ElementViewData Element {
      get; set;
    }
    /// <summary>
    /// This opaque string is passed through without being interpreted in this class.
    /// </summary>
    [DataMember()]
    public string TabPositionSettings { get; set; }
    [DataMember()]
    public string Name { get; set; }
    [DataMember()]
    public string Note { get; set; }
  }
}
