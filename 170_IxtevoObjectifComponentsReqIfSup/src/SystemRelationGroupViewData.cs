/*
 * A relation group as shown among a system package's children: its name, its stereotype name, id
 * and hierarchy, and a child view of its current element state.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

/// <summary>
/// ViewDataExtension names the extended type and member only as strings, so renaming either one
/// elsewhere breaks this link without a compile error.
/// </summary>
[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
public class SystemRelationGroupViewData : ViewData
{
  [DataMember]
  public string? Name { get; set; }
  [DataMember]
  public string? StereoTypeName { get; set; }
  [DataMember]
  public EntityId? StereoTypeId { get; set; }
  [DataMember]
  public string? StereoTypeHierarchy { get; set; }

  [DataMember]
  [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "The code generator relies on this being an array type")]
  [ViewDataChildView]
  public CurrentElementStateViewData? CurrentElementStateView { get; set; }
}
