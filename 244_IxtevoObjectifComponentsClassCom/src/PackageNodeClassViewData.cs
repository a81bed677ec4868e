/*
 * Shows one class inside a package node with name, stereotype id, name and hierarchy; the
 * extension attribute names the package node type and its AdditionalElements member as strings, so
 * both must match exactly.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData", "AdditionalElements")]
  public class PackageNodeClassViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    [DataMember]
    public string StereoTypeHierarchy { get; set; }
  }
}
