/*
 * Wraps the list of AvailableAcceptedStateViewData entries in one ViewData object; States stays
 * null until a caller assigns a collection.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class AvailableAcceptedStatesViewData : ViewData
    {
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<AvailableAcceptedStateViewData> States { get; set; }
    }
}
