/*
 * Content of a persona scenario dialog: the OwnedPersonaViewData items in OwnsRelationships, the
 * core element state, the dialog settings, the dialog history, and the description, name,
 * stereotype id and name, and tab settings.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenarioDialogData : ViewData
  {
    /// <summary>
    /// This stays null if the sender leaves it out, because deserialization does not run
    /// constructors.
    /// </summary>
    [DataMember()]
    public ViewDataCollection<OwnedPersonaViewData> OwnsRelationships {
      get; set;
    }

    [DataMember()]
    public ElementStateViewData Element {
      get; set;
    }

    [DataMember()]
    public DialogSettingsViewData DialogSettings {
      get; set;
    }

    [DataMember()]
    public ElementDialogHistoryViewData ElementDialogHistoryView {
      get; set;
    }
    [DataMember()]
    public string Description { get; set; }
    [DataMember()]
    public string Name { get; set; }
    [DataMember()]
    public EntityId StereoTypeId { get; set; }
    [DataMember()]
    public string StereoTypeName { get; set; }
    [DataMember()]
    public string TabPositionSettings { get; set; }
  }
}
