/*
 * Pairs a Packages collection typed on the base ViewData, which can hold any derived view data,
 * with the EntityId named for preloading.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SystemContextViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> Packages { get; set; }

        [DataMember]
        public EntityId EntityIdToPreload { get; set; }
    }
}
