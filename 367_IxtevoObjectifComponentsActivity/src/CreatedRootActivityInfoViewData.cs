/*
 * Carries the name of a created root activity and a flag telling whether it is the single root
 * activity.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class CreatedRootActivityInfoViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsSingleRootActivity { get; set; }
    }
}
