/*
 * Root data of the select relationships dialog: the top level packages, held in a plain
 * ViewDataCollection while the nested levels use LazyViewDataCollection, and an entity id supplied
 * in advance.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class SelectRelationshipsDialogData: ViewData
{
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<SelectRelationshipDialogPackageViewData>? Packages { get; set; }
  
  [DataMember]
  public EntityId? PreloadedEntityId { get; set; }
}
