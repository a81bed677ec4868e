/*
 * Root data for the value streams view: a name, the contained value stream entries as a child
 * collection, and a plain list of detail view item names serialized as strings without child-view
 * marking.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamsViewData: ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ValueStreamsViewValueStreamViewData> ContainedValueStreams { get; set; }
        [DataMember]
        public List<string> AvailableDetailViewItemNames { get; set; }
    }
}
