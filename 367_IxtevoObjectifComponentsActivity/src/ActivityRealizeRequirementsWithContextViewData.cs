/*
 * Pairs one ActivityRealizeActivityViewData under Activity with project-level context: ProjectId,
 * a per-day working time, grid columns, settings and two unit members. The class has no behavior.
 * It stores the raw numbers and the unit members separately and converts nothing, so the reading
 * side has to combine them. A member missing from incoming data keeps its type's default.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityRealizeRequirementsWithContextViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// A plain long with no unit of its own; this class performs no conversion between it and
        /// the unit members further down.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long DefaultWorkingTimePerDay
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId ProjectId
        {
            get;
            set;
        }

        /// <summary>
        /// Extra values keyed by string, so fields can be added without changing the contract; each
        /// value must still be a type the serializer can resolve.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.Dictionary<string, object> AdditionalValues
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        /// <value>gets or sets name</value>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Name
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData> GridColumns
        {
            get;
            set;
        }

        /// <summary>
        /// A single child view rather than a collection, so each instance carries at most one
        /// activity; it is null when not set.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeActivityViewData Activity
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.CustomizedViewTypeSettingsViewData Settings
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StereoTypeHierarchy
        {
            get;
            set;
        }

        /// <summary>
        /// The two unit members sit beside the numeric fields, but nothing here ties a unit to a
        /// particular number; the code that fills them decides which value each one qualifies.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit WorkloadUnit
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit TimeUnit
        {
            get;
            set;
        }
    }
}
