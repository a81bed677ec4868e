/*
 * Describes one relation in a tree of relations held by QueryTypeDialogData: a checked flag, the
 * target element, its navigation property and the parent's navigation path.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class RelationViewData : ViewData
  {
    /// <summary>
    /// Recursive child relations, held in the lazy collection type, so the tree can extend below
    /// this relation to any depth.
    /// </summary>
    [DataMember]
    [LazyViewDataChildViewCollection]
    public LazyViewDataCollection<RelationViewData> AvailableRelations { get; set; }

    [DataMember]  public string TargetElementFullName { get; set; }

    [DataMember]  public string NavigationProperty { get; set; }

    [DataMember]  public bool IsChecked { get; set; }

    [DataMember]  public string ParentNavigationPath { get; set; }

    [DataMember]  public string TargetElementSemanticName { get; set; }

    [DataMember]  public EntityId ContextStereoTypeId { get; set; }

    [DataMember]  public string LocalizationKey { get; set; }
  }
}
