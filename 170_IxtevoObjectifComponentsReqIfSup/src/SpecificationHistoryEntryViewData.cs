/*
 * Wraps a single element history entry view as one serializable entry of the specification history
 * list; the wrapped view may be null.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class SpecificationHistoryEntryViewData: ViewData
{
  [DataMember]
  [ViewDataChildView]
  public ElementHistoryEntryViewData? ElementHistoryEntryView { get; set; }
}
