using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Dialog contents for a persona: its relationships, element state, dialog settings and change
  /// history.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaDialogData : ViewData
  {
    /// <summary>
    /// Any of these members may arrive null, because DataContract deserialization does not run
    /// constructors or initializers.
    /// </summary>
    [DataMember()]
    public ViewDataCollection<PersonaNeedsRshipViewData> NeedsRships {
      get; set;
    }

    [DataMember()]
    public ViewDataCollection<OwningPersonaScenarioViewData> OwningRelationships {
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
  }
}
