/*
 * Editable fields of a RepresentsRship for its dialog: the core ElementViewData, a
 * TabPositionSettings string, a name and a note.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class RepresentsRshipDialogData : ViewData
  {
    [DataMember()]
    public ElementViewData Element {
      get; set;
    }
    [DataMember()]
    public string TabPositionSettings { get; set; }
    [DataMember()]
    public string Name { get; set; }
    /// <summary>
    /// This is free text, and this class does not check its length or content.
    /// </summary>
    [DataMember()]
    public string Note { get; set; }
  }
}
