/*
 * Exchange part of the export dialog: the file export data plus the lists of known exchanges and
 * of mappings to choose from, all serialized together and each possibly null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfExportDialogExchangeViewData: ViewData
{
  /// <summary>
  /// The element selection and mapping views each carry a property of this same type as well.
  /// </summary>
  [DataMember]
  [ViewDataChildView]
  public ReqIfFileExportDataViewData? ReqIfFileExportDataView { get; set; }

  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfExchangeInfoViewData>? ReqIfExchangeViews { get; set; }

  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfMappingViewData>? ReqIfMappings { get; set; }
}
