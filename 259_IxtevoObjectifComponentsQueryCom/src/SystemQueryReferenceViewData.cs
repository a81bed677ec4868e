/*
 * Identifies a query instance by id together with its name and stereotype data, and declares
 * through ViewDataExtension attributes the other view data types and members it is attached to.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  /// <summary>
  /// The ViewDataExtension attributes name their target type and member as strings. The compiler
  /// therefore does not catch a rename of SystemPackageViewData, OrgPackageViewData,
  /// ViewGroupReferenceItemViewData or their members, and these strings must be updated by hand.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
  [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData", "AdditionalChildren")]
  [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
  public class SystemQueryReferenceViewData : ViewData
  {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId QueryInstanceId { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }
  }
}
