/*
 * Represents one join in a query type's property tree. It holds the navigation property and path
 * that reach a target element, the properties offered on that target and further joins below it,
 * so joins form a tree such as the one held in QueryTypePropertySelectionViewData.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class QueryJoinViewData : ViewData
  {
    [DataMember]  public string NavigationProperty { get; set; }

    /// <summary>
    /// Recursive: each child join is another QueryJoinViewData, held in the lazy collection type
    /// rather than in the ViewDataCollection used for QueryProperties.
    /// </summary>
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<QueryJoinViewData> QueryJoins { get; set; }

    [DataMember]  public string TargetElementName { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<QueryPropertyViewData> QueryProperties { get; set; }

    [DataMember]  public string NavigationPath { get; set; }

    [DataMember]  public string TargetElementSemanticName { get; set; }

    [DataMember]  public EntityId ContextStereoTypeId { get; set; }

    [DataMember]  public string TargetElementFullName { get; set; }

    [DataMember]  public string DeclaringTypeFullName { get; set; }

    [DataMember]  public string ContextStereoTypeName { get; set; }

    [DataMember]  public string JoinDescription { get; set; }
  }
}
