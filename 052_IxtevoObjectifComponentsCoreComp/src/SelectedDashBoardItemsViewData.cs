/*
 * Splits selected dashboard items into a KPI collection and a chart collection, both of
 * SelectedDashBoardItemViewData. The IsKPI flag on each item is separate from which list holds it.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectedDashBoardItemsViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectedDashBoardItemViewData> DashBoardIKPIs { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectedDashBoardItemViewData> DashBoardCharts { get; set; }
    }
}
