/*
 * Root data of the ReqIf export dialog, split into three child views for exchange choice, element
 * selection and mapping; each is serialized with the root and may be null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfExportDialogData: ViewData
{
  [DataMember]
  [ViewDataChildView]
  public ReqIfExportDialogExchangeViewData? ExchangeView { get; set; }

  [DataMember]
  [ViewDataChildView]
  public ReqIfExportDialogSelectElementsViewData? SelectElementsView { get; set; }

  [DataMember]
  [ViewDataChildView]
  public ReqIfExportDialogMappingViewData? MappingView { get; set; }
}
