using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

/// <summary>
/// Lightweight reference to an exchange, carrying only its name and the mapping it points to.
/// </summary>
[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfExchangeViewData: ViewData
{
  // Name of the ReqIfExchangeViewData.
  [DataMember]
  public string? Name { get; set; }

  // ID of the ReqIfMappingViewData linked to the ReqIfExchangeViewData.
  //Needed to handle the reference to the ReqIfMapping in the ReqIfExchange.
  [DataMember]
  public EntityId? ReqIfMappingId { get; set; }
}
