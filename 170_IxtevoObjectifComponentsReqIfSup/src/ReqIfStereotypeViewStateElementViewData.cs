/*
 * One named state of a stereotype state machine, identified by a Guid; the Guid is a value type,
 * so it always has a value, unlike Name.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfStereotypeViewStateElementViewData: ViewData
{
  [DataMember]
  public string? Name { get; set; }
  
  [DataMember]
  public Guid Uuid { get; set; }
}
