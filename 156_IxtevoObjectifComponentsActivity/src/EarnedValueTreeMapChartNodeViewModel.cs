/*
 * Holds the read-only values of one tree map tile, set only from its view data, and reaches its
 * pane through the parent view model.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// One tile of the earned value tree map: the values it is sized and coloured by.
    /// </summary>
    [ViewModel(typeof(EarnedValueTreeMapChartNodeViewData))]
    public class EarnedValueTreeMapChartNodeViewModel : ViewModel
    {
        /// <summary>
        /// The private setters raise nothing, so CopyFromViewData raises the changes itself.
        /// </summary>
        public string Name { get; private set; }
        public double PlannedValue { get; private set; }
        public double ScheduledPerformanceIndex { get; private set; }
        public double CostPerformanceIndex { get; private set; }

        /// <summary>
        /// The pane that holds this node.
        /// </summary>
        public EarnedValueTreeMapChartInstancePaneModel ChartPane => ParentViewModel as EarnedValueTreeMapChartInstancePaneModel;

        /// <summary>
        /// All four values are set before any change is raised, so a handler that reacts to one
        /// name already sees the other three updated.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (EarnedValueTreeMapChartNodeViewData)viewData;
            Name = data.Name;
            PlannedValue = data.PlannedValue;
            ScheduledPerformanceIndex = data.ScheduledPerformanceIndex;
            CostPerformanceIndex = data.CostPerformanceIndex;
            FirePropertyChanged(nameof(Name));
            FirePropertyChanged(nameof(PlannedValue));
            FirePropertyChanged(nameof(ScheduledPerformanceIndex));
            FirePropertyChanged(nameof(CostPerformanceIndex));
        }
    }
}
