/*
 * Holds what one query grid is built from: column definitions, row data, instance settings,
 * command and pattern items, and flags for the filter bar, row numbers, calendar export and
 * paging. Columns and Rows are separate collections of ColumnViewData and RowViewData. Each of
 * those can nest its own detail collection, so a grid can carry detail grids beneath it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class QueryGridViewData : ViewData
  {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<ColumnViewData> Columns { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<RowViewData> Rows { get; set; }

    [DataMember]
    [ViewDataChildView]
    public QueryInstanceSettingsViewData QueryInstanceSettings { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }

    [DataMember]
    public List<EntityId> ObservedContextIds { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryCommandItemViewData> CommandItems { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryPatternItemViewData> PatternItems { get; set; }

    [DataMember]
    public string ContextMenuConfiguration { get; set; }

    [DataMember]
    public bool ShowToCreateEntityRow { get; set; }

    [DataMember]
    public EntityId ToCreateEntityTargetId { get; set; }

    [DataMember]
    public bool ShowMultiLineRTF { get; set; }

    [DataMember]
    public bool IsFilterBarVisible { get; set; }

    [DataMember]
    public EntityId QueryFormId { get; set; }

    [DataMember]
    public bool ShowRowNumbers { get; set; }

    [DataMember]
    public bool IsCalendarExportPossible { get; set; }

    [DataMember]
    public EntityId QueryTypeId { get; set; }

    [DataMember]
    public string QueryTypeContextElementFullName { get; set; }
    
    /// <summary>
    /// A plain bool here, while QueryInstanceDialogData declares the same setting as bool?, so a
    /// null from there must become true or false before it can be stored in this type.
    /// </summary>
    [DataMember]
    public bool GridPagingIsEnabled { get; set; }
    
    /// <summary>
    /// A plain long with no range check here, so zero or negative values pass through unchanged.
    /// </summary>
    [DataMember]
    public long GridPagingDefaultSize { get; set; }
  }
}
