/*
 * Bundles a list of ActivityTreeViewData roots with grid column definitions, a settings object and
 * free-form extra values, as one data contract. Each root can hold its own ports and child
 * activities, so sending this object sends a whole activity tree. The class has no logic; the code
 * that fills it decides the order and content of every collection.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityProductViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// No constructor initializes the collections, and deserialization skips constructors
        /// anyway, so RootActivities and GridColumns can be null and readers must check before
        /// iterating.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTreeViewData> RootActivities
        {
            get;
            set;
        }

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

        /// <summary>
        /// GridColumns and Settings use view-data types from the TreeQuery component; this class
        /// only holds references to them.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData> GridColumns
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

        /// <summary>
        /// A plain string carried as is; no member here builds or parses it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StereoTypeHierarchy
        {
            get;
            set;
        }
    }
}
