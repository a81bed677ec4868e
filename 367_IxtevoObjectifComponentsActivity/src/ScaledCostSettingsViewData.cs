using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Settings of the scaled cost table for one project view, tied to it by ViewUuid held as a
    /// string. Both interval ends are nullable, so either may be left unset. TimeScaleUnit is a raw
    /// long here, while ActivityCostRowViewData uses the TimeScaleUnit enum.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ScaledCostSettingsViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Interval start date
        /// </summary>
        [DataMember]
        public DateTime? IntervalStartDate { get; set; }

        /// <summary>
        /// Interval end date
        /// </summary>
        [DataMember]
        public DateTime? IntervalEndDate { get; set; }

        /// <summary>
        /// Gets/sets the timescale unit associated with this setting
        /// </summary>
        [DataMember]
        public long TimeScaleUnit { get; set; }

        /// <summary>
        /// Gets/sets the ViewUuid of the Project this settings is associated with
        /// </summary>
        [DataMember]
        public string ViewUuid { get; set; }

        #endregion
    }
}
