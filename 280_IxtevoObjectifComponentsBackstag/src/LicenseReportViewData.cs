/*
 * Models a license report as a serializable series. The report holds a collection of data points,
 * and each point carries a time plus allocated and available counts for floating and named user
 * licenses.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class LicenseReportDataPointViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Non-nullable, so every point has a time; a point whose time was never set serializes the
        /// default DateTime value.
        /// </summary>
        [DataMember]
        public DateTime ReportDateTime { get; set; }

        [DataMember]
        public long AllocatedFloating { get; set; }

        [DataMember]
        public long AllocatedNamedUser { get; set; }

        [DataMember]
        public long AvailableFloating { get; set; }

        [DataMember]
        public long AvailableNamedUser { get; set; }
        #endregion Properties
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class LicenseReportViewData : ViewData
    {
        #region Properties

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<LicenseReportDataPointViewData> ReportDataPoints { get; set; }
        #endregion Properties
    }
}
