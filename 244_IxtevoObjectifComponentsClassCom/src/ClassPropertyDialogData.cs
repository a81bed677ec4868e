/*
 * Holds the fields of a class property dialog: signature, note, name, language and tab settings,
 * code flags and access rights for getter and setter, whether it is auto-implemented or a standard
 * attribute, and nested element and type selection views.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  public class ClassPropertyDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Signature { get; set; }
    [DataMember]
    public string Note { get; set; }
    /// <summary>
    /// Getter and setter each have a code flag and an access right; this type sets no rule tying
    /// them to IsAutoImplemented, so any combination can be sent.
    /// </summary>
    [DataMember]
    public bool HasGetterCode { get; set; }
    [DataMember]
    public bool HasSetterCode { get; set; }
    [DataMember]
    public bool StdAttribute { get; set; }
    [DataMember]
    public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight GetterAccessType { get; set; }
    [DataMember]
    public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight SetterAccessType { get; set; }
    [DataMember]
    public bool IsAutoImplemented { get; set; }
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.TypeSelectionViewData TypeSelection { get; set; }
    [DataMember]
    public string AssignedLanguage { get; set; }
    [DataMember]
    public string TabPositionSettings { get; set; }
  }
}
