/*
 * Full serializable content of a persona dialog. It gathers the persona's NeedsRships and
 * OwningRelationships as ViewDataCollection lists, along with the core element state, the dialog
 * settings, the dialog history and a long set of free-text profile fields. Apart from the nullable
 * Birthday and the Photo byte array, every profile field is a string, so none of them is validated
 * or structured here.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaDialogData : ViewData
  {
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
    [DataMember()]
    public string Name { get; set; }
    [DataMember()]
    public string Quote { get; set; }
    [DataMember()]
    public string Prerequisites { get; set; }
    [DataMember()]
    public string BusinessGoals { get; set; }
    [DataMember()]
    public string ShortDescription { get; set; }
    [DataMember()]
    public string DetailedDescription { get; set; }
    [DataMember()]
    public string Experience { get; set; }
    /// <summary>
    /// Birthday is nullable, so a persona with no known birthday is sent as null rather than as a
    /// placeholder date.
    /// </summary>
    [DataMember()]
    public DateTime? Birthday { get; set; }
    [DataMember()]
    public string FamilyStatus { get; set; }
    [DataMember()]
    public string Children { get; set; }
    [DataMember()]
    public string Residence { get; set; }
    /// <summary>
    /// The photo bytes are sent as one whole array, so their size adds directly to every serialized
    /// payload of this dialog.
    /// </summary>
    [DataMember()]
    public byte[] Photo { get; set; }
    [DataMember()]
    public string Category { get; set; }
    [DataMember()]
    public string Occupation { get; set; }
    [DataMember()]
    public string Education { get; set; }
    [DataMember()]
    public string Employer { get; set; }
    [DataMember()]
    public string CareerGoals { get; set; }
    [DataMember()]
    public string FavoriteKindOfCommunication { get; set; }
    [DataMember()]
    public string WorkingEnvironment { get; set; }
    [DataMember()]
    public string ProfessionalInterests { get; set; }
    [DataMember()]
    public string TeamplayerQualities { get; set; }
    [DataMember()]
    public string FinancialStatus { get; set; }
    [DataMember()]
    public string HousingSituation { get; set; }
    [DataMember()]
    public string Hobbies { get; set; }
    [DataMember()]
    public string Preferences { get; set; }
    [DataMember()]
    public string Ambition { get; set; }
    [DataMember()]
    public string TechnicalEquipmentPrivate { get; set; }
    [DataMember()]
    public string TechnicalEquipmentWork { get; set; }
    /// <summary>
    /// Identifier is a plain string, and nothing here checks its form or whether it is unique.
    /// </summary>
    [DataMember()]
    public string Identifier { get; set; }
    /// <summary>
    /// This opaque string is stored and passed on without being interpreted, like the members of
    /// the same name in the other dialog types.
    /// </summary>
    [DataMember()]
    public string TabPositionSettings { get; set; }
  }
}
