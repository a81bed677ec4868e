using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// One planned working time segment, placed relative to the activity by offsets from its start
    /// and from its finish. Anchoring to both ends lets the segment stay in place when the activity
    /// dates move. PlannedWorkingTime is in PlannedWorkingTimeUnit.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityResourceWorkingTimeViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// The offset from the activity start
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 OffsetFromStart { get; set; }

        /// <summary>
        /// The offset from the activity finish
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 OffsetFromFinish { get; set; }

        /// <summary>
        /// The planned working time unit
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public TimeUnit PlannedWorkingTimeUnit { get; set; }

        /// <summary>
        /// Planned working time.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 PlannedWorkingTime { get; set; }

        #endregion
    }
}
