/*
 * Mapping part of the ReqIf export dialog. It groups its data by four kinds of element:
 * specification, relationship, requirement and relation group. For each kind it keeps a collection
 * of mapping rows, one of stereotype views and one of domain property views. Beside these it holds
 * the existing and selected spec type mappings, the locked stereotype ids and two file views. It
 * also keeps the elements to export as one string, along with flags for a new mapping, a new
 * exchange and the state of the export.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfExportDialogMappingViewData: ViewData
{
  //Collections
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<SpecTypeMappingViewData>? ExistingSpecTypeMappings { get; set; }

  /// <summary>
  /// Uses the same SpecTypeMappingViewData type as ExistingSpecTypeMappings, but the two are
  /// separate collections, so one can be filled while the other is null or empty.
  /// </summary>
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<SpecTypeMappingViewData>? SelectedSpecTypeMappings { get; set; }

  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<SpecTypeMappingRowData>? SpecificationMappingRows { get; set; }
  
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<SpecTypeMappingRowData>? RelationshipMappingRows { get; set; }

  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<SpecTypeMappingRowData>? RequirementMappingRows { get; set; }
  
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<SpecTypeMappingRowData>? RelationGroupMappingRows { get; set; }

  //StereotypeViews.
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfStereoTypeViewData>? RequirementStereoTypeViews { get; set; }
  
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfStereoTypeViewData>? SpecificationStereoTypeViews { get; set; }
  
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfStereoTypeViewData>? RelationshipStereoTypeViews { get; set; }
  
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfStereoTypeViewData>? RelationGroupStereoTypeViews { get; set; }
  
  /// <summary>
  /// A plain list of string ids rather than a view collection, so it is serialized as data only and
  /// carries no child view attribute.
  /// </summary>
  [DataMember]
  public List<string>? LockedStereotypeIds { get; set; }
  
  
  //ChildViews.
  [DataMember]
  [ViewDataChildView]
  public ReqIfFileViewData? ReqIfFileView { get; set; }
  
  [DataMember]
  [ViewDataChildView]
  public ReqIfFileExportDataViewData? ReqIfFileExportDataView { get; set; }
  
  
  //Lists for comparison.
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfDomainElementPropertyViewData>? SpecificationPropertyViews { get; set; }
 
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfDomainElementPropertyViewData>? RelationshipPropertyViews { get; set; }
 
  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfDomainElementPropertyViewData>? RequirementPropertyViews { get; set; }

  [DataMember]
  [ViewDataChildViewCollection]
  public ViewDataCollection<ReqIfDomainElementPropertyViewData>? RelationGroupPropertyViews { get; set; }


  // Strings.
  [DataMember]
  public string? ElementsToExport { get; set; }
  

  //Bools.
  [DataMember]
  public bool CreateNewMapping { get; set; }
  
  /// <summary>
  /// IsExportInProgress and IsExportFinished are set independently of each other; both are false
  /// until assigned.
  /// </summary>
  [DataMember]
  public bool IsExportInProgress { get; set; }
  
  [DataMember]
  public bool IsExportFinished { get; set; }
  
  [DataMember]
  public bool CreateNewReqIfExchange { get; set; }
}
