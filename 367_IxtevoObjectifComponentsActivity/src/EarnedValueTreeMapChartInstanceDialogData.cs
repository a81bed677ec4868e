/*
 * Serializable dialog settings for an earned value tree map chart: a name and two kind selectors
 * held as plain longs, matching the first three members of the pane data.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class EarnedValueTreeMapChartInstanceDialogData : ViewData
    {
        [DataMember]
        public long EarnedValueKind { get; set; }
        [DataMember]
        public long ColorIndicatorValueKind { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
