/*
 * Serializable content of an earned value tree map chart pane: the same name and two kind
 * selectors as the dialog data, plus the nodes to draw, each an
 * EarnedValueTreeMapChartNodeViewData carrying its own figures.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class EarnedValueTreeMapChartInstancePaneData : ViewData
    {
        [DataMember]
        public long EarnedValueKind { get; set; }
        [DataMember]
        public long ColorIndicatorValueKind { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<EarnedValueTreeMapChartNodeViewData> Nodes { get; set; }
    }
}
