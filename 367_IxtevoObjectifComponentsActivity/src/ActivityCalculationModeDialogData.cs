/*
 * Carries one serialized flag, IsFixedWorkload, in a ViewData-derived data contract; if the
 * element is absent on deserialization, the flag stays false.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityCalculationModeDialogData : ViewData
    {
        [DataMember]
        public Boolean IsFixedWorkload { get; set; }
    }
}
