/*
 * A stereotype state machine identified by a Guid, with its states held as a collection of
 * ReqIfStereotypeViewStateElementViewData; the collection may be null while the Guid always has a
 * value.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfStereotypeViewStateMachineViewData: ViewData
{
  [DataMember]
  public Guid Uuid { get; set; }
  
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfStereotypeViewStateElementViewData>? States { get; set; }
}
