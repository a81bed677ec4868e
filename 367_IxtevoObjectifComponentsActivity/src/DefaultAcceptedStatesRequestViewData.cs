/*
 * Carries a request listing stereotype ids plus an IsInput flag, which
 * DefaultAcceptedStatesResponseViewData matches by name.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class DefaultAcceptedStatesRequestViewData : ViewData
    {
        /// <summary>
        /// May be null or empty; the list keeps order and duplicates as sent.
        /// </summary>
        [DataMember]
        public List<EntityId> StereotypeIds { get; set; }

        [DataMember]
        public bool IsInput { get; set; }
    }
}
