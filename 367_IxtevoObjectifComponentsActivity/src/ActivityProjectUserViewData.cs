/*
 * Carries the settings and child views for one activity and project-user view as a serializable
 * data contract: a display name, grid column definitions, one tree child view, customized
 * view-type settings, a stereotype hierarchy string, and the workload and time units. It holds no
 * logic. Every property is a DataMember with no explicit Name, so each property name is also its
 * serialized member name, and renaming one changes the contract.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// The contract namespace is part of the serialized identity of this type and of every other
    /// type in these files. Changing it here alone stops this type from matching peers that still
    /// use the old namespace.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityProjectUserViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData> GridColumns { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildView()]
        public Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectUserTreeViewData ActivityProjectUserTreeView { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildView()]
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.CustomizedViewTypeSettingsViewData Settings { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string StereoTypeHierarchy { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit WorkloadUnit { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit TimeUnit { get; set; }
    }
}
