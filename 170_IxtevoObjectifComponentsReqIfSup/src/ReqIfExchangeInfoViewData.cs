using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

/// <summary>
/// Exchange summary shown in the exchange list, including the mapping name so the list can show it
/// without loading the mapping.
/// </summary>
[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfExchangeInfoViewData: ViewData
{
  // Tool id. Needed to identify the tool that was used to source the mapping lastly in the handling.
  [DataMember]
  public string? SourceToolId { get; set; }

  // Name of the ReqIfExchangeViewData.
  [DataMember]
  public string? Name { get; set; }
  
  // ID of the ReqIfMappingViewData linked to the ReqIfExchangeViewData.
  // Needed to handle the reference to the ReqIfMapping in the ReqIfExchange.
  [DataMember]
  public EntityId? ReqIfMappingId { get; set; }
 
  // CreationTime for the ReqIfExchange.
  [DataMember]
  public DateTime CreationTime { get; set; }

  // Name of the ReqIFMapping.
  [DataMember]
  public string? ReqIfMappingName { get; set; }

  /// <summary>
  /// Free text description of the exchange.
  /// </summary>
  [DataMember]
  public string? Description { get; set; }
}
