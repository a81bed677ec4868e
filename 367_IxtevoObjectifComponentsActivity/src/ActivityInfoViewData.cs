/*
 * Serializable summary of an activity: its position, its kind and its stereotype hierarchy as a
 * string. These three are the only data members.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityInfoViewData : ViewData
    {
        /// <summary>
        /// Spelled Int64 here; it is the same type as the long used in the other files.
        /// </summary>
        [DataMember]
        public Int64               Position         { get; set; }
        [DataMember]
        public ActivityKind        ActivityKind     { get; set; }
        [DataMember]
        public String              StereoTypeHierarchy { get; set; }
    }
}
