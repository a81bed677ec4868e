/*
 * Element selection part of the export dialog. It holds a tree of packages whose entries may be of
 * any ViewData type, the ids of locked elements and of elements chosen for export, and the file
 * export data.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfExportDialogSelectElementsViewData: ViewData
{
  [DataMember]
  [ViewDataChildViewExtensionCollection]
  public ViewDataCollection<ViewData>? Packages { get; set; }
  
  [DataMember]
  public List<EntityId>? LockedElementIds { get; set; }

  [DataMember]
  public List<EntityId>? ElementsToExport { get; set; }

  [DataMember]
  [ViewDataChildView]
  public ReqIfFileExportDataViewData? ReqIfFileExportDataView { get; set; }
}
