/*
 * Root of a project plan comparison: the baseline and current plans side by side, the grid columns
 * to display, and the top-level ActivityDifferenceViewData nodes. Those nodes' own child
 * collections form the rest of the difference tree. The root level uses a plain
 * ViewDataCollection, while deeper levels use LazyViewDataCollection.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
   using Ixtevo.RiaFramework.RiaViewData;
   using System.Runtime.Serialization;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class ProjectPlanDifferenceViewData : ViewData
   {
      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<ActivityDifferenceViewData> RootActivityDifferences { get; set; }

      [DataMember, ViewDataChildView]
      public ProjectPlanViewData BaselineProjectPlan { get; set; }

      [DataMember, ViewDataChildView]
      public ProjectPlanViewData CurrentProjectPlan { get; set; }

      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

      [DataMember]
      public string Name { get; set; }
   }
}
