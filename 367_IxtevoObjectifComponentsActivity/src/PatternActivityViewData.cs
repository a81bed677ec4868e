/*
 * Describes an activity as a tree node with a name, stereotype, position, kind, current element
 * state and lazily loaded children of its own type. Five ViewDataExtension attributes name other
 * view-data types and one member of each as strings: AdditionalChildren, RootActivities or
 * Activities. SelectActivityDialogData holds a collection of this type.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDatas.ActivityBrowserViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProjectElementBrowserViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.SelectVariantOwnerDialogData", "RootActivities")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ActivityContextViewData", "Activities")]
    public class PatternActivityViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public String StereoTypeHierarchy { get; set; }

        /// <summary>
        /// The collection is recursive and lazy, so a node's subtree can nest to any depth through
        /// this same type.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<PatternActivityViewData> ChildActivities { get; set; }
        
        [DataMember]
        public Int64 Position { get; set; }

        /// <summary>
        /// The current element state is a child view of type CurrentElementStateViewData, not a set
        /// of flat name and id members.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        [DataMember]
        public ActivityKind ActivityKind { get; set; }
    }
}
