/*
 * Serializable data for a ReqIf exchange history dialog: a name plus a collection of history
 * entries, each entry wrapping one element history entry view; both members may be null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfExchangeHistoryDialogData: ViewData
{
  [DataMember]
  public string? Name { get; set; }

  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfExchangeHistoryEntryViewData>? HistoryEntryView { get; set; }
}
