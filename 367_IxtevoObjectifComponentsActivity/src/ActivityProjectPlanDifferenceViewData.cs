/*
 * Bundles what is needed to compare two activity project plans: a baseline plan, a current plan, a
 * difference object and the grid columns to show. The two plans and the difference are marked as
 * single child views, and the columns are marked as a child view collection.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityProjectPlanDifferenceViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ActivityDifferenceViewData ActivityDifference { get; set; }

        /// <summary>
        /// Baseline and current use the same ActivityProjectPlanViewData type, so the two plans can
        /// be compared member by member.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ActivityProjectPlanViewData BaselineActivityProjectPlan { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ActivityProjectPlanViewData CurrentActivityProjectPlan { get; set; }

        [DataMember]
        public String Name { get; set; }
    }
}
