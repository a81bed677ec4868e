/*
 * Carries the root of the realization view. GridColumns holds its column definitions and
 * RootActivities holds the top-level ActivityRealizeActivityViewData rows. It also has a single
 * Settings child, plus unit and default working time values that sit once at the root rather than
 * on each row.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityRealizeRequirementsViewData : ViewData
    {
        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ActivityRealizeActivityViewData> RootActivities { get; set; }

        [DataMember] public long DefaultWorkingTimePerDay { get; set; }
        /// <summary>
        /// Settings is a single child marked ViewDataChildView, unlike the collection members,
        /// which are marked ViewDataChildViewCollection.
        /// </summary>
        [DataMember] [ViewDataChildView] public CustomizedViewTypeSettingsViewData Settings { get; set; }

        [DataMember] public string StereoTypeHierarchy { get; set; }

        [DataMember] public WorkloadUnit WorkloadUnit { get; set; }

        [DataMember] public TimeUnit TimeUnit { get; set; }
    }
}
