/*
 * Holds the data of a query type dialog: the name, context element, query service id, the tree of
 * available relations, the available entity types, a navigation property and the detail query
 * type's id and name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class QueryTypeDialogData : ViewData
  {
    [DataMember]  public string ContextElementFullName { get; set; }

    [DataMember]  public string QueryServiceId { get; set; }

    [DataMember]  public string Name { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<RelationViewData> AvailableRelations { get; set; }

    /// <summary>
    /// String keys map to strings, so a key can appear only once, and adding a duplicate through
    /// Add throws.
    /// </summary>
    [DataMember]  public Dictionary<string, string> AvailableEntityTypes { get; set; }

    [DataMember]  public string ToDetailNavigationProperty { get; set; }

    [DataMember]  public EntityId DetailQueryTypeId { get; set; }

    [DataMember]  public string DetailQueryTypeName { get; set; }
  }
}
