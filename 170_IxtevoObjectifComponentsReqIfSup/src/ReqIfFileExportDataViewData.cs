/*
 * Settings of one ReqIf file export: the file path and last directory, the ids of the chosen
 * mapping, exchange and exchange package, the package name, a title, a name for a new mapping and
 * a comment. All members are nullable, so any may be absent.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfFileExportDataViewData: ViewData
{
  [DataMember]
  public string? FilePath { get; set; }

  [DataMember]
  public EntityId? SelectedMappingId { get; set; }
  
  [DataMember]
  public EntityId? SelectedReqIfExchangeId { get; set; }
  
  [DataMember]
  public EntityId? ReqIfExchangePackageId { get; set; }
  
  [DataMember]
  public string? ReqIfExchangePackageName { get; set; }
  
  [DataMember]
  public string? Title { get; set; }

  [DataMember]
  public string? NewMappingName { get; set; }

  [DataMember]
  public string? Comment { get; set; }

  [DataMember]
  public string? LastDirectory { get; set; }
}
