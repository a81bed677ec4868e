/*
 * Gathers the data for editing one query instance: its name, stereotype, query type,
 * where-condition strings, selected properties, detail instance, filter fragments, command and
 * pattern items, context elements, the to-create-entity row settings and grid display options.
 * Members marked ViewDataChildView or ViewDataChildViewCollection hold further ViewData objects,
 * so the dialog data forms a tree rather than a flat record.
 */
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class QueryInstanceDialogData : ViewData
  {
    [DataMember]  public string WhereConditions { get; set; }
    [DataMember]  public string Name { get; set; }
    [DataMember]  public string StereoTypeName { get; set; }
    [DataMember]  public EntityId StereoTypeId { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryInstancePropertyViewData> QueryProperties { get; set; }

    [DataMember]  public string QueryTypeName { get; set; }

    [DataMember]  public EntityId QueryTypeId { get; set; }

    [DataMember]
    [ViewDataChildView]
    public DetailQueryInstanceViewData DetailQueryInstance { get; set; }

    [DataMember]
    [ViewDataChildView]
    public QueryTypePropertySelectionViewData QueryTypePropertySelectionView { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<SqlFilterFragmentViewData> SqlFilterFragments { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryCommandItemViewData> CommandItems { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryPatternItemViewData> PatternItems { get; set; }

    [DataMember]  public ExecutionKind ExecutionKind { get; set; }
    [DataMember]  public string TabPositionSettings { get; set; }
    [DataMember]  public string ContextMenuConfiguration { get; set; }
    [DataMember]  public string OwningPatternHierarchicalId { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryInstanceContextElementViewData> ContextElements { get; set; }

    [DataMember]  public EntityId OwningPatternId { get; set; }
    [DataMember]  public string ToCreateEntityType { get; set; }
    [DataMember]  public string ToCreateEntityStereotype { get; set; }
    /// <summary>
    /// The initializer only runs for objects built with new, because DataContractSerializer creates
    /// instances without running constructors. False is also the bool default, so both paths start
    /// at false.
    /// </summary>
    [DataMember]  public bool ShowToCreateEntityRow { get; set; } = false;
    [DataMember]  public string ToCreateEntityTargetName { get; set; }
    [DataMember]  public EntityId ToCreateEntityTargetId { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<StereoTypeViewData> StereoTypeViews { get; set; }

    [DataMember]  public bool IsQueryTypeDomainDependency { get; set; }

    /// <summary>
    /// As with ShowToCreateEntityRow, the false initializer matches the bool default, so a
    /// deserialized instance and a new one agree.
    /// </summary>
    [DataMember]  public bool ShowMultiLineRTF { get; set; } = false;

    /// <summary>
    /// DataContractSerializer writes the bytes as a base64 string in XML, and a null array and an
    /// empty one stay distinct.
    /// </summary>
    [DataMember]  public byte[] Icon { get; set; }

    [DataMember]  public string StereoTypeHierarchy { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<ContextFilterPropertyViewData> AvailableContextFilterProperties { get; set; }

    [DataMember]  public string ContextWhereConditions { get; set; }

    [DataMember]
    public bool ShowRowNumbers { get; set; }
    
    /// <summary>
    /// Both paging members are nullable here, unlike the plain bool and long on QueryGridViewData,
    /// so null can be sent as a state separate from any concrete value.
    /// </summary>
    [DataMember]
    public bool? GridPagingIsEnabled { get; set; }
    
    [DataMember]
    public long? GridPagingDefaultSize { get; set; }
    
    [DataMember]
    public bool ShowRTFAsPlainText { get; set; }
  }
}
