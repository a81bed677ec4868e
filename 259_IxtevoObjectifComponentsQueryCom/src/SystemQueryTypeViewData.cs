/*
 * Describes a query type by name, stereotype, context element and detail query type id. Two
 * ViewDataExtension attributes name the package view data types and the member it is attached to.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  /// <summary>
  /// The target types and the AdditionalChildren member are plain strings the compiler does not
  /// check, so a rename of those types or members needs these strings changed too.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
  [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData", "AdditionalChildren")]
  public class SystemQueryTypeViewData : ViewData
  {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId DetailQueryTypeId { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }

    [DataMember]
    public string ContextStereoTypeName { get; set; }

    [DataMember]
    public string ContextElementFullName { get; set; }

    [DataMember]
    public EntityId ContextStereoTypeId { get; set; }
  }
}
