/*
 * Bundles the joins and properties available for one context element with that element's name,
 * semantic name, full name and stereotype id. QueryInstanceDialogData holds one of these, and each
 * join in QueryJoins can nest further joins.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class QueryTypePropertySelectionViewData : ViewData
  {
    [DataMember]  public string Name { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryJoinViewData> QueryJoins { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryPropertyViewData> QueryProperties { get; set; }

    [DataMember]  public string ContextElementName { get; set; }

    [DataMember]  public string ContextElementSemanticName { get; set; }

    [DataMember]  public EntityId ContextStereoTypeId { get; set; }

    [DataMember]  public string ContextElementFullName { get; set; }
  }
}
