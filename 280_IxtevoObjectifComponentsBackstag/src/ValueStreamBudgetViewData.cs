/*
 * One budget amount with an optional validity range; both bounds are nullable DateTime values, so
 * either bound can be absent and is then sent as null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamBudgetViewData: ViewData
    {
        [DataMember]
        public double Budget { get; set; }
        [DataMember]
        public DateTime? ValidFrom { get; set; }
        [DataMember]
        public DateTime? ValidTo { get; set; }

    }
}
