/*
 * Holds the values of an attribute editing dialog as a data contract: text fields for signature,
 * initial value, note, name, assigned language and tab position settings, two format enums, and
 * three nested view data objects marked as child views.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  public class AttributeDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Signature { get; set; }
    [DataMember]
    public string InitialValue { get; set; }
    [DataMember]
    public string Note { get; set; }
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
    [DataMember]
    public string AssignedLanguage { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.TypeSelectionViewData TypeSelection { get; set; }
    /// <summary>
    /// Enum values travel by name under the data contract, so renaming or removing a value of
    /// either format enum breaks exchange with peers that still use it.
    /// </summary>
    [DataMember]
    public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat ByteArrayFormat { get; set; }
    [DataMember]
    public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat LargeTextFormat { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementVariationViewData ElementVariation { get; set; }
    [DataMember]
    public string TabPositionSettings { get; set; }
  }
}
