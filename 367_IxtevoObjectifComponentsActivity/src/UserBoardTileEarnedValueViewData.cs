using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// The user board tile data for the Earned Value chart.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.UserBoardTileViewData", "TileContents")]
    public class UserBoardTileEarnedValueViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the planned value.
        /// </summary>
        /// <value>
        /// The planned value.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public double PlannedValue { get; set; }
        /// <summary>
        /// Gets or sets the earned value.
        /// </summary>
        /// <value>
        /// The earned value.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public double EarnedValue { get; set; }
        /// <summary>
        /// Gets or sets the actual cost.
        /// </summary>
        /// <value>
        /// The actual cost.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public double ActualCost { get; set; }
        /// <summary>
        /// Schedule performance index: Gets or sets the schedule performance index.
        /// </summary>
        /// <value>
        /// The schedule performance index.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public double SchedulePerformanceIndex { get; set; }
        /// <summary>
        /// Cost performance index: Gets or sets the cost performance.
        /// </summary>
        /// <value>
        /// The cost performance index.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public double CostPerformanceIndex { get; set; }
        /// <summary>
        /// Gets or sets the name of the activity.
        /// </summary>
        /// <value>
        /// The name of the activity.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public string ActivityName { get; set; }
        /// <summary>
        /// Gets or sets the earned value unit.
        /// </summary>
        /// <value>
        /// The earned value unit.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public string EarnedValueUnit { get; set; }

        #endregion
    }
}
