/*
 * Serializable data for a specification dialog: description, name, an element state child view,
 * stored tab position settings and dialog settings. It has the same members as
 * RelationGroupDialogData except the source, target and spec relation reference members.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class SpecificationDialogData: ViewData
{
  [DataMember]
  public string? Description { get; set; }

  [DataMember]
  public string? Name { get; set; }

  [DataMember]
  [ViewDataChildView]
  public ElementStateViewData? Element { get; set; }

  [DataMember]
  public string? TabPositionSettings { get; set; }
  
  [DataMember]
  [ViewDataChildView]
  [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "The code generator relies on this being an array type")]
  public DialogSettingsViewData? DialogSettings { get; set; }
}
