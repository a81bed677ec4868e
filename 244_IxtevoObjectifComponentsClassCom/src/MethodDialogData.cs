/*
 * Carries the fields of a method editing dialog: note, name, signature, language, tab settings,
 * owning class name, method kind, the two partial flags and nested element and type selection
 * views.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  public class MethodDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Note { get; set; }
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
    [DataMember]
    public string Signature { get; set; }
    [DataMember]
    public string AssignedLanguage { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.TypeSelectionViewData TypeSelection { get; set; }
    [DataMember]
    public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.MethodKind Kind { get; set; }
    /// <summary>
    /// IsPartial and IsPartialDefinition are separate booleans with no check between them here, so
    /// either can be sent set without the other.
    /// </summary>
    [DataMember]
    public bool IsPartial { get; set; }
    [DataMember]
    public bool IsPartialDefinition { get; set; }
    [DataMember]
    public string TabPositionSettings { get; set; }
    [DataMember]
    public string ClassName { get; set; }
  }
}
