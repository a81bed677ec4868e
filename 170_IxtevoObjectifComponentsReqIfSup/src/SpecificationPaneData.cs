/*
 * Data for a specification pane: a name and a collection of SpecHierarchyViewData entries marked
 * as child views; both are serialized with the pane and either may be null.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class SpecificationPaneData: ViewData
{
  [DataMember]
  [ViewDataChildViewCollection]
  [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "The code generator relies on this being an array type")]
  public ViewDataCollection<SpecHierarchyViewData>? SpecHierarchies { get; set; }
  
  [DataMember]
  public string? Name { get; set; }
}
